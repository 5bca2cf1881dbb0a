using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Switches a danger notification into a success one depending on the color state.
/// </summary>
public partial class ExifUndetectedColorConverter : IValueConverter
{
  /// <summary>
  /// One-way converter; binding it two-way makes WPF hit this exception.
  /// </summary>
  public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  {
    throw new NotImplementedException();
  }

  /// <summary>
  /// True, the EXIF data detected, gives the success colour; anything else the danger colour.
  /// </summary>
  public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
      return value is true ? System.Windows.Media.Brushes.Green : System.Windows.Media.Brushes.Red;
  }
}

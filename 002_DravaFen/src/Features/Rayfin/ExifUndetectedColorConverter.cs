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

  public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
      throw new NotImplementedException("gap: issue 13");
  }
}

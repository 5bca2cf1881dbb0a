using System;
using System.Globalization;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Tells whether the input is a rayfin or not.
/// </summary>
internal partial class IsInputRayfinConverter : System.Windows.Data.IValueConverter
{
  /// <summary>
  /// One-way converter; binding it two-way makes WPF hit this exception.
  /// </summary>
  public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    throw new System.NotImplementedException();
  }

  public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
      return value is RayfinRTSPInputVM;
  }
}

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Decides the row in which an item should be allocated for GRID distribution.
/// </summary>
public partial class GridRowConverter : IValueConverter
{
  /// <summary>
  /// One-way converter; binding it two-way makes WPF hit this exception.
  /// </summary>
  public object? ConvertBack(object? value, System.Type targetType, object? parameter, System.Globalization.CultureInfo culture)
  {
    throw new System.NotImplementedException();
  }

  /// <summary>
  /// The item's place in the order (its index or numeric id) over the number of columns, the parameter.
  /// </summary>
  public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
      return System.Convert.ToInt32(value, culture) / System.Convert.ToInt32(parameter, culture);
  }
}

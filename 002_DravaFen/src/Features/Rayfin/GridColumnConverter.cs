using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Decides the column in which an item should be allocated using the phisical order from the expansion panel.
/// </summary>
public partial class GridColumnConverter : IValueConverter
{
  /// <summary>
  /// One-way converter; binding it two-way makes WPF hit this exception.
  /// </summary>
  public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  {
    throw new NotImplementedException();
  }

  /// <summary>
  /// The item's place in the order (its index or numeric id) modulo the number of columns, the parameter.
  /// </summary>
  public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
      return System.Convert.ToInt32(value, culture) % System.Convert.ToInt32(parameter, culture);
  }
}

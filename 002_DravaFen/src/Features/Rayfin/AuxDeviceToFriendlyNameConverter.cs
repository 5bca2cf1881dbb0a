using System;
using System.Windows;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Converter to show the friendly name of a device.
/// </summary>
public partial class AuxDeviceToFriendlyNameConverter : IValueConverter
{
    /// <summary>
    /// A device type or its name, such as "KongsbergPanTilt", as words: "Kongsberg Pan Tilt".
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return System.Text.RegularExpressions.Regex.Replace($"{value}", "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

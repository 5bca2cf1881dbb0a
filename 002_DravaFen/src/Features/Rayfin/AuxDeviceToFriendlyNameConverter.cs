using System;
using System.Windows;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Converter to show the friendly name of a device.
/// </summary>
public partial class AuxDeviceToFriendlyNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException("gap: issue 13");
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

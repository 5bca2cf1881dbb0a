using System;
using System.Windows;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Converter to show the friendly name of a device.
/// </summary>
public partial class AuxDeviceToFriendlyNameConverter : IValueConverter
{
}

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Lists the auxiliary device types and holds the device chosen for the pan and tilt input.
/// </summary>
public class AuxDevicesVM : ObservableObject
{
  private readonly int input;
  private readonly LaserSettingsVM laser;
  private readonly RestHelper restHelper;
  private RelayCommand applySerialSettingsCmd;
  private RelayCommand selectDeviceCmd;
  private AuxDevice? selectedDevice;

  /// <summary>
  /// Manager of the generic ports in the device.
  /// </summary>
  /// <param name="restHelper">Control of the data.</param>
  /// <param name="input">Pan and tilt device input in the expansion panel.</param>
  public AuxDevicesVM(RestHelper restHelper, int input, LaserSettingsVM laser)
  {
    this.restHelper = restHelper;
    this.input = input;
    this.laser = laser;

    // The names come from the Devices enum, so adding an enum member adds a choice here.
    this.AvailableDevices = Enum.GetNames(typeof(AuxDeviceTypes));
    // No device is selected until the user picks one; consumers must handle null.
    this.selectedDevice = null;
  }

  /// <summary>
  /// Gets the current device.
  /// </summary>
  public AuxDevice? SelectedDevice => this.selectedDevice;

  /// <summary>
  /// Declared non-nullable but may still have no subscribers; raise it with a null-conditional
  /// call.
  /// </summary>
  public event EventHandler<int> PanTiltConfigured;

  /// <summary>
  /// Initializes the device in the panel.
  /// </summary>
  public RelayCommand ApplySerialSettingsCmd { get; }

  /// <summary>
  /// Gets the names of the available devices.
  /// </summary>
  public IEnumerable<string> AvailableDevices { get; }

  /// <summary>
  /// Command to select and configure the devices.
  /// </summary>
  public RelayCommand SelectDeviceCmd { get; }
}

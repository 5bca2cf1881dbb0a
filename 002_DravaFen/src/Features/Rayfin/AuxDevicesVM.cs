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
    this.SelectDeviceCmd = new RelayCommand(this.SelectDevice, () => this.selectedDevice is not null);
    this.ApplySerialSettingsCmd = new RelayCommand(() => this.restHelper.SetAuxSerial(this.input, this.selectedDevice.SerialStandard, this.selectedDevice.BaudRate), () => this.selectedDevice is not null);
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

  /// <summary>
  /// Shows the device the camera reports on this port, once it reports one.
  /// </summary>
  public void Update(RayfinState state)
  {
    state.Read<string>($"Aux{this.input}Device", name => this.Device().Name = name);
    state.Read<string>($"Aux{this.input}SerialStandard", standard => this.Device().SerialStandard = standard);
    state.Read<string>($"Aux{this.input}BaudRate", rate => this.Device().BaudRate = rate);
  }

  private AuxDevice Device()
  {
    if (this.selectedDevice is null)
    {
      this.Set(nameof(this.SelectedDevice), ref this.selectedDevice, new AuxDevice());
    }

    return this.selectedDevice;
  }

  /// <summary>
  /// Sets the chosen device type on the port; a pan and tilt unit is announced with its port.
  /// </summary>
  private void SelectDevice()
  {
    this.restHelper.SetAuxDevice(this.input, this.selectedDevice.Name);
    if (this.selectedDevice.Name == nameof(AuxDeviceTypes.KongsbergPanTilt))
    {
      this.PanTiltConfigured?.Invoke(this, this.input);
    }
  }
}

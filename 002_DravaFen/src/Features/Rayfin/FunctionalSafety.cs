using GalaSoft.MvvmLight;
using System.Net.NetworkInformation;
using static DravaFen.Features.Rayfin.RestHelper;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Keeps lamp, laser and strobe state together with the depth check used for safety decisions.
/// </summary>
public class FunctionalSafety
{
  private readonly LEDSettingsVM led;
  private readonly LaserSettingsVM laser;
  private bool lampIsOn;
  private bool laserIsOn;
  private bool isStrobeEnabled;
  private bool isDepthChecked;

  public FunctionalSafety(LEDSettingsVM led, LaserSettingsVM laser)
  {
    this.led = led;
    this.laser = laser;
  }

  /// <summary>
  /// Whether the camera is known to be at a safe depth. Unchecking it switches the lamp, laser and
  /// strobe off and keeps which were on; checking it again switches those back on.
  /// </summary>
  public bool IsDepthChecked
  {
    get => this.isDepthChecked;
    set
    {
      if (this.isDepthChecked == value)
      {
        return;
      }

      this.isDepthChecked = value;
      if (value is false)
      {
        this.lampIsOn = this.led.LampIsOn;
        this.laserIsOn = this.laser.LaserIsOn;
        this.isStrobeEnabled = this.led.IsStrobeEnabled;
      }

      // Off when unchecked; back to what was kept when checked.
      this.Switch(this.led.SetLampCmd, this.lampIsOn, value);
      this.Switch(this.laser.ToggleLaserCmd, this.laserIsOn, value);
      this.Switch(this.led.SetStrobeCmd, this.isStrobeEnabled, value);
    }
  }

  private void Switch(GalaSoft.MvvmLight.Command.RelayCommand<bool> command, bool wasOn, bool isDepthChecked)
  {
    if (wasOn)
    {
      command.Execute(isDepthChecked);
    }
  }
}

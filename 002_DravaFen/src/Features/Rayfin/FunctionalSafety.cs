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
  public bool IsDepthChecked { get; set; }
}

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Shared.Dispatch;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Controls the laser and the mounting orientation of the laser unit.
/// </summary>
public class LaserSettingsVM : ObservableObject
{
  private readonly IDispatcher dispatcher;
  private readonly RestHelper restHelper;
  private bool isInverted;
  private bool laserIsOn;
  private RelayCommand<string> mantaRayInvertCmd;
  private RelayCommand<bool> toggleLaserCmd;

  public LaserSettingsVM(RestHelper restHelper, IDispatcher dispatcher)
  {
    this.restHelper = restHelper;
    this.dispatcher = dispatcher;
  }

  /// <summary>
  /// Gets whether the mantaray is reversed.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public bool IsInverted => this.isInverted;

  /// <summary>
  /// Gets whether the laser is on.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public bool LaserIsOn => this.laserIsOn;

  /// <summary>
  /// Gets the command to set the MantaRay orientation.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<string> MantaRayInvertCmd => this.mantaRayInvertCmd ?? (this.mantaRayInvertCmd = new RelayCommand<string>((mode) =>
                                                   {
                                                     // Only "V" and "H" send anything; any other
                                                     // parameter, including null, is ignored.
                                                     switch (mode)
                                                     {
                                                       case "V":
                                                       this.restHelper.SendMantaray(isVertical: true);

                                                       break;

                                                       case "H":
                                                       this.restHelper.SendMantaray(isVertical: false);

                                                       break;
                                                     }
                                                   }));

  /// <summary>
  /// Gets the command to toggle the laser.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<bool> ToggleLaserCmd => this.toggleLaserCmd ?? (this.toggleLaserCmd = new RelayCommand<bool>((e) =>
                                              {
                                                // The laser state is sent first, then shown.
                                                this.restHelper.SetLaser(e);
                                                this.Set(nameof(this.LaserIsOn), ref this.laserIsOn, e);
                                              }));

  /// <summary>
  /// Shows the laser and the MantaRay mounting as the camera reports them in a polled state.
  /// </summary>
  public void Update(RayfinState state)
  {
    state.Read<bool>(nameof(this.LaserIsOn), value => this.Set(nameof(this.LaserIsOn), ref this.laserIsOn, value));
    state.Read<bool>("MantarayIsVertical", value => this.Set(nameof(this.IsInverted), ref this.isInverted, value));
  }
}

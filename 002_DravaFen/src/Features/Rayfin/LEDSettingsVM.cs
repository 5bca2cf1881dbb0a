using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
// The brightness steps' +/- buttons are re-checked by WPF as the brightness changes.
using RelayCommand = GalaSoft.MvvmLight.CommandWpf.RelayCommand;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// RGB Led manager for the expansion device.
/// </summary>
public class LEDSettingsVM : ObservableObject
{
  private readonly RestHelper restHelper;
  private int lampBrightness;
  private int strobeBrightness;

  private RelayCommand lampBrightnessUpCmd;
  private RelayCommand lampBrightnessDownCmd;
  private RelayCommand strobeBrightnessUpCmd;
  private RelayCommand strobeBrightnessDownCmd;
  private RelayCommand<bool> setLampCmd;

  private bool lampIsOn;
  private bool isStrobeEnabled;
  private RelayCommand<bool> setStrobeCmd;
  private RelayCommand<string> setStrobeBrightness;
  private RelayCommand<string> setLampBrightness;

  public LEDSettingsVM(RestHelper restHelper)
  {
    this.restHelper = restHelper;
  }

  /// <summary>
  /// Gets whether the strobe is enebled.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public bool IsStrobeEnabled => this.isStrobeEnabled;

  /// <summary>
  /// Gets whether the lamp is on.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public bool LampIsOn => this.lampIsOn;

  /// <summary>
  /// Gets the command to switch the strobe on and off.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<bool> SetStrobeCmd => this.setStrobeCmd ?? (this.setStrobeCmd = new RelayCommand<bool>((state) =>
                                            {
                                              // After sending, the state shown is the one sent.
                                              this.restHelper.SetLedStrobeState(state);

                                              this.Set(nameof(this.IsStrobeEnabled), ref this.isStrobeEnabled, state);
                                            }, (state) =>
                                            {
                                              // Can switch off at any time, and on when the camera
                                              // is enabled, the brightness is above 5 and the strobe
                                              // is not already enabled.
                                              return this.restHelper.IsRayfinDisabled is false && (state is false || this.StrobeBrightness > 5 && this.IsStrobeEnabled is false);
                                            }));

  /// <summary>
  /// Gets the command to switch the lamp on and off.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<bool> SetLampCmd => this.setLampCmd ?? (this.setLampCmd = new RelayCommand<bool>((state) =>
                                          {
                                            this.restHelper.SetLedLampState(state);

                                            this.Set(nameof(this.LampIsOn), ref this.lampIsOn, state);
                                          }, (state) =>
                                          {
                                            // Same rule for the lamp: off at any time; on with the
                                            // camera enabled, brightness above 5, lamp not already on.
                                            return this.restHelper.IsRayfinDisabled is false && (state is false || this.LampBrightness > 5 && this.LampIsOn is false);
                                          }));

  /// <summary>
  /// Gets the command to lower the strobe brightness.
  /// </summary>
  public RelayCommand StrobeBrightnessDownCmd => this.strobeBrightnessDownCmd ?? (this.strobeBrightnessDownCmd = new RelayCommand(() =>
                                                 {
                                                   // Disabled at 5 or below, so the value does not drop
                                                   // under 0 when it sits on a multiple of 5.
                                                   this.StrobeBrightness -= 5;
                                                 }, () => this.StrobeBrightness > 5));

  /// <summary>
  /// Gets the lamp brightrness level.
  /// </summary>
  public int LampBrightness
  {
    get => this.lampBrightness;
    // Set raises PropertyChanged only when the value actually changes.
    set => this.Set(ref this.lampBrightness, value);
  }

  /// <summary>
  /// Gets the strobe brightness level.
  /// </summary>
  public int StrobeBrightness
  {
    get => this.strobeBrightness;
    set => this.Set(ref this.strobeBrightness, value);
  }

  /// <summary>
  /// Gets the current command to set the Sstrobe brighntess.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<string> SetStrobeBrightness => this.setStrobeBrightness ?? (this.setStrobeBrightness = new RelayCommand<string>((brightness) =>
                                                     {
                                                       // int.Parse throws on a parameter that is not a
                                                       // whole number, before anything is sent.
                                                       this.restHelper.SetLedStrobeBrightness(int.Parse(brightness));

                                                       this.StrobeBrightness = int.Parse(brightness);
                                                     }));

  /// <summary>
  /// Gets the command to raise the strobe brightness.
  /// </summary>
  public RelayCommand StrobeBrightnessUpCmd => this.strobeBrightnessUpCmd ?? (this.strobeBrightnessUpCmd = new RelayCommand(() =>
                                               {
                                                 // Disabled at 100 or above; starting from 95 the
                                                 // last step reaches exactly 100.
                                                 this.StrobeBrightness += 5;
                                               }, () => this.StrobeBrightness < 100));

  /// <summary>
  /// Gets the command to lower the lamp brightness.
  /// </summary>
  public RelayCommand LampBrightnessDownCmd => this.lampBrightnessDownCmd ?? (this.lampBrightnessDownCmd = new RelayCommand(() =>
                                               {
                                                 // Disabled at 5 or below, so a value of 5 cannot
                                                 // step to 0.
                                                 this.LampBrightness -= 5;
                                               }, () => this.LampBrightness > 5));

  /// <summary>
  /// Gets the current command to set the lamp brighntess.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<string> SetLampBrightness => this.setLampBrightness ?? (this.setLampBrightness = new RelayCommand<string>((brightness) =>
                                                   {
                                                     // int.Parse throws on a parameter that is not a
                                                     // whole number, before anything is sent.
                                                     this.restHelper.SetLedLampBrightness(int.Parse(brightness));

                                                     this.LampBrightness = int.Parse(brightness);
                                                   }));

  /// <summary>
  /// Gets the command to raise the lamp brightness.
  /// </summary>
  public RelayCommand LampBrightnessUpCmd => this.lampBrightnessUpCmd ?? (this.lampBrightnessUpCmd = new RelayCommand(() =>
                                             {
                                               // Disabled at 100 or above; values that are
                                               // multiples of 5 stop at exactly 100.
                                               this.LampBrightness += 5;
                                             }, () => this.LampBrightness < 100));

  /// <summary>
  /// Shows the lamp and strobe as the camera reports them in a polled state.
  /// </summary>
  public void Update(RayfinState state)
  {
    state.Read<bool>(nameof(this.LampIsOn), value => this.Set(nameof(this.LampIsOn), ref this.lampIsOn, value));
    state.Read<bool>("StrobeIsOn", value => this.Set(nameof(this.IsStrobeEnabled), ref this.isStrobeEnabled, value));
    state.Read<int>(nameof(this.LampBrightness), value => this.LampBrightness = value);
    state.Read<int>(nameof(this.StrobeBrightness), value => this.StrobeBrightness = value);
  }
}

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using System.Threading.Tasks;
using System.Timers;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Controls the orientation sensor: mounting orientation, zero point and reset.
/// </summary>
public class IMUVM : ObservableObject
{
  private readonly IDialogService dialog;
  private readonly RestHelper restHelper;
  private RelayCommand horizontalCmd;
  private string imuZero;
  private RelayCommand imuZeroCmd;
  private bool isHorizontalOrientation;
  private RelayCommand resetIMUCmd;
  private RelayCommand verticalCmd;

  /// <summary>
  /// The camera starts mounted horizontally, with no tilt offset.
  /// </summary>
  public IMUVM(RestHelper restHelper, IDialogService dialog)
  {
    this.restHelper = restHelper;
    this.dialog = dialog;
    this.isHorizontalOrientation = true;
  }

  /// <summary>
  /// Gets whether it is horizontal.
  /// </summary>
  public bool IsHorizontalOrientation => this.isHorizontalOrientation;

  /// <summary>
  /// Gets the command to set to vertical.
  /// </summary>
  public RelayCommand VerticalCmd => this.verticalCmd ?? (this.verticalCmd = new RelayCommand(() =>
                                     {
                                       // Acts only from horizontal; CanExecute applies the same
                                       // rule, so the button is disabled otherwise.
                                       if (this.IsHorizontalOrientation)
                                       {
                                         foreach (var unit in this.restHelper.ConnectedUnits.Values)
                                         {
                                           // Null entries in the unit map are skipped so one
                                           // missing unit does not stop the others.
                                           if (unit is not null)
                                             this.restHelper.SetImuTiltOffset(unit.ID, 90.0f);
                                         }

                                         // Old debug readings were taken under the previous
                                         // offset, so they are cleared before flipping.
                                         this.restHelper.IMUDebugInfo.Clear();
                                         // The returned task is not awaited, so the command
                                         // returns before the image flip finishes.
                                         this.restHelper.FlipImageAsync(90);
                                         this.Set(nameof(this.IsHorizontalOrientation), ref this.isHorizontalOrientation, false);
                                       }
                                     }, canExecute: () => this.isHorizontalOrientation));

  /// <summary>
  /// Gets the command to set to horizontal.
  /// </summary>
  public RelayCommand HorizontalCmd => this.horizontalCmd ?? (this.horizontalCmd = new RelayCommand(() =>
                                       {
                                         // Acts only from vertical and undoes it: tilt offset back
                                         // to 0 and roll offset reset to 0.
                                         if (this.IsHorizontalOrientation is false)
                                         {
                                           foreach (var unit in this.restHelper.ConnectedUnits.Values)
                                           {
                                             if (unit is not null)
                                               this.restHelper.SetImuTiltOffset(unit.ID, 0f);
                                           }
                                           this.restHelper.IMUDebugInfo.Clear();
                                           this.restHelper.SetIMURollOffset(0.0f);
                                           this.Set(nameof(this.IsHorizontalOrientation), ref this.isHorizontalOrientation, true);
                                         }
                                       }, canExecute: () => this.isHorizontalOrientation is false));

  /// <summary>
  /// Gets the command to zero the imu.
  /// </summary>
  public RelayCommand IMUZeroCmd => this.imuZeroCmd ?? (this.imuZeroCmd = new RelayCommand(() =>
                                    {
                                      // An IMUZero that is empty or not a whole number is
                                      // refused with a message, and nothing is sent.
                                      if (int.TryParse(this.IMUZero, out var zero))
                                        this.restHelper.SetIMUConfigurationAsync(0, 0, zero);
                                      else
                                        this.ShowError("The zero value must be a whole number.");
                                    }));

  /// <summary>
  /// Gets the IMU zero value for the operation
  /// </summary>
  public string IMUZero
  {
    get => this.imuZero;
    set => this.Set(ref this.imuZero, value);
  }

  /// <summary>
  /// Gets the command to reset the imu.
  /// </summary>
  public RelayCommand ResetIMUCmd => this.resetIMUCmd ?? (this.resetIMUCmd = new RelayCommand(() =>
                                     {
                                       // Runs on a worker thread so the call to the device does
                                       // not block the UI.
                                       Task.Run(() => { this.restHelper.SendResetImu(1); });
                                     }));

  /// <summary>
  /// Shows the orientation the camera reports: horizontal while its units have no tilt offset.
  /// </summary>
  public void Update(RayfinState state)
  {
    foreach (var unit in this.restHelper.ConnectedUnits.Values)
    {
      state.Read<float>($"Imu{unit.ID}TiltOffset", offset => this.Set(nameof(this.IsHorizontalOrientation), ref this.isHorizontalOrientation, offset == 0));
    }
  }

  /// <summary>
  /// Apart from the command, so that only a message shown needs WPF.
  /// </summary>
  private void ShowError(string message)
  {
    this.dialog.ShowDialog(message, "Rayfin IMU", System.Windows.MessageBoxButton.OK);
  }
}

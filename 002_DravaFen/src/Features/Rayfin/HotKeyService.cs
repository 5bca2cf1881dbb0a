/*
 * Turns keyboard input into camera control. While the camera is enabled, pressing an arrow starts
 * the pan and tilt unit moving in that direction, releasing any arrow stops it, and the space bar
 * takes a still. Both commands ignore auto-repeated key events, so one physical press gives one
 * action however long the key is held.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.Features.Stills;
using System.Linq.Expressions;
using System.Windows.Input;

namespace DravaFen.Features.Rayfin;

public class HotKeyService
{
  private readonly PanAndTiltVM panTilt;
  private readonly PictureTakingVM pictureTakingVM;
  private readonly RestHelper restHelper;
  private RelayCommand<KeyEventArgs> hotKeyDownCmd;

  private RelayCommand<KeyEventArgs> hotKeyUpCmd;

  public HotKeyService(PanAndTiltVM panTilt, PictureTakingVM pictureTakingVM, RestHelper restHelper)
  {
    this.panTilt = panTilt;
    this.pictureTakingVM = pictureTakingVM;
    this.restHelper = restHelper;
  }

  /// <summary>
  /// Gets the hotkey up command.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<KeyEventArgs> HotKeyUpCmd => this.hotKeyUpCmd ?? (this.hotKeyUpCmd = new RelayCommand<KeyEventArgs>((e) =>
                                                   {
                                                     // Keys do nothing while the camera is disabled,
                                                     // releasing an arrow included.
                                                     if (this.restHelper.IsRayfinDisabled)
                                                       return;

                                                     // Auto-repeat is ignored on both edges, so only a
                                                     // real release stops the unit.
                                                     if (e.IsRepeat)
                                                       return;

                                                     // Letting go of an arrow stops the pan and tilt unit.
                                                     if (e.Key is Key.Left or Key.Right or Key.Up or Key.Down)
                                                       this.panTilt.StopAllCmd.Execute(null);
                                                   }));

  /// <summary>
  /// Gets the hotkey down command.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<KeyEventArgs> HotKeyDownCmd => this.hotKeyDownCmd ?? (this.hotKeyDownCmd = new RelayCommand<KeyEventArgs>((e) =>
                                                                                              {
                                                                                                if (this.restHelper.IsRayfinDisabled)
                                                                                                  return;

                                                                                                // Holding a key sends a single move; the unit keeps
                                                                                                // going until the matching key-up command stops it.
                                                                                                if (e.IsRepeat)
                                                                                                  return;

                                                                                                this.KeyDown(e.Key);
                                                                                                }));

  /// <summary>
  /// The arrows drive the pan and tilt unit; the space bar takes a still.
  /// </summary>
  private void KeyDown(Key key)
  {
    // Any key other than the four arrows and the space bar is ignored.
    switch (key)
    {
      case Key.Left:
        this.Move(-1, 0);
        break;
      case Key.Right:
        this.Move(1, 0);
        break;
      case Key.Up:
        this.Move(0, 1);
        break;
      case Key.Down:
        this.Move(0, -1);
        break;
      case Key.Space:
        this.pictureTakingVM.TakePictureCmd.Execute(null);
        break;
    }
  }

  private void Move(double pan, double tilt)
  {
    // Pan is X and tilt is Y: left gives (-1, 0), right (1, 0), up (0, 1) and down (0, -1). Force
    // is set before MoveCmd runs.
    this.panTilt.Force = new System.Windows.Point(pan, tilt);
    this.panTilt.MoveCmd.Execute(null);
  }
}

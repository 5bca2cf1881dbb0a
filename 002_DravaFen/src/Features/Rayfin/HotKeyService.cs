using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.Features.Stills;
using System.Linq.Expressions;
using System.Windows.Input;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Maps keyboard shortcuts to camera actions such as pan and tilt and taking pictures.
/// </summary>
public class HotKeyService
{
  private readonly PanAndTiltVM panTilt;
  private readonly PictureTakingVM pictureTakingVM;
  private readonly RestHelper restHelper;
  private RelayCommand<KeyEventArgs> hotKeyDownCmd;

  private RelayCommand<KeyEventArgs> hotKeyUpCmd;

  /// <summary>
  /// Gets the hotkey up command.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<KeyEventArgs> HotKeyUpCmd => this.hotKeyUpCmd ?? (this.hotKeyUpCmd = new RelayCommand<KeyEventArgs>((e) =>
                                                   {
                                                     // Ignores all shortcuts while the camera is
                                                     // disabled.
                                                     if (this.restHelper.IsRayfinDisabled)
                                                       return;

                                                     // Auto-repeat events are skipped so that a held key
                                                     // counts as one release.
                                                     if (e.IsRepeat)
                                                       return;

                                                   }));

  /// <summary>
  /// Gets the hotkey down command.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand<KeyEventArgs> HotKeyDownCmd => this.hotKeyDownCmd ?? (this.hotKeyDownCmd = new RelayCommand<KeyEventArgs>((e) =>
                                                                                              {
                                                                                                // Ignores all shortcuts while the camera is
                                                                                                // disabled.
                                                                                                if (this.restHelper.IsRayfinDisabled)
                                                                                                  return;

                                                                                                // Auto-repeat events are skipped so that holding a
                                                                                                // key sends one press instead of a stream.
                                                                                                if (e.IsRepeat)
                                                                                                  return;

                                                                                                }));
}

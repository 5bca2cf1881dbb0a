using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.Features.Rayfin;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// This creates a generic port.
/// </summary>
public class ExpansionOutputService : ObservableObject
{
  private readonly RestHelper rest;
  private bool isFaulted;
  private bool isOn;
  private RelayCommand offCmd;
  private RelayCommand onCmd;

  /// <summary>
  /// When true, taking pictures is reported as blocked while this output is in its current state.
  /// </summary>
  private bool isTakingPictureDisabled;


  /// <summary>
  /// Gets the command to turn the output on.
  /// </summary>
  public RelayCommand OnCmd { get; }

  /// <summary>
  /// Gets whether the output is on or off.
  /// </summary>
  public bool IsOn => this.isOn;

  /// <summary>
  /// Gets the identifier of the output.
  /// </summary>
  public string Id { get; }

  /// <summary>
  /// Gets whether the taking picture functionality is disabled.
  /// </summary>
  public bool IsTakingPictureDisabled => this.isTakingPictureDisabled;

  /// <summary>
  /// Gets whether the output is faulted.
  /// </summary>
  public bool IsFaulted => this.isFaulted;

  /// <summary>
  /// Gets the command to turn the output off.
  /// </summary>
  public RelayCommand OffCmd { get; }
}

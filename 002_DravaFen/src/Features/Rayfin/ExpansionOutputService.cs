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

  public ExpansionOutputService(RestHelper rest, string id)
  {
    this.rest = rest;
    this.Id = id;
    this.OnCmd = new RelayCommand(() => this.rest.SetExpansionOutput(this.Id, true));
    this.OffCmd = new RelayCommand(() => this.rest.SetExpansionOutput(this.Id, false));
  }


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

  /// <summary>
  /// Shows the state the camera reports for this output.
  /// </summary>
  public void Update(System.Text.Json.JsonElement port)
  {
    this.Set(nameof(this.IsOn), ref this.isOn, port.GetProperty("IsOn").GetBoolean());
    this.Set(nameof(this.IsFaulted), ref this.isFaulted, port.GetProperty("IsFaulted").GetBoolean());
    this.Set(nameof(this.IsTakingPictureDisabled), ref this.isTakingPictureDisabled, port.GetProperty("IsTakingPictureDisabled").GetBoolean());
  }
}

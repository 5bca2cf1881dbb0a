using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Rayfin;

public partial class ExpansionVM : ObservableObject
{
  private readonly RestHelper rest;
  private string expansionType;
  private RelayCommand refreshCmd;

  public ExpansionVM(RestHelper rest)
  {
    this.rest = rest;
    this.rest.PropertyChanged += this.Rest_PropertyChanged;
  }

  /// <summary>
  /// Gets the type of expansion in the outputs.
  /// </summary>
  public string ExpansionPortType => this.expansionType;

  /// <summary>
  /// Updates the outputs.
  /// </summary>
  public RelayCommand RefreshCmd => this.refreshCmd ?? (this.refreshCmd = new RelayCommand(() =>
                                    {
                                      this.Outputs.Clear();
                                      // Replays the port change notification directly instead of
                                      // waiting for the helper to raise it again.
                                      this.rest.ReplayPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.rest.ReceivedExpansionPorts)));
                                    }));

  public System.Collections.ObjectModel.ObservableCollection<ExpansionOutputService> Outputs { get; } = new();

  /// <summary>
  /// The ports the camera reports, as JSON: { "Type": ..., "Outputs": [{ "Id", "IsOn", "IsFaulted", "IsTakingPictureDisabled" }] }.
  /// Outputs already listed keep their place and take the reported state; new ones are added.
  /// </summary>
  private void Rest_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
  {
    if (e.PropertyName != nameof(this.rest.ReceivedExpansionPorts) || this.rest.ReceivedExpansionPorts is null)
    {
      return;
    }

    using var ports = System.Text.Json.JsonDocument.Parse(this.rest.ReceivedExpansionPorts);
    this.Set(nameof(this.ExpansionPortType), ref this.expansionType, ports.RootElement.GetProperty("Type").GetString());
    foreach (var port in ports.RootElement.GetProperty("Outputs").EnumerateArray())
    {
      var id = port.GetProperty("Id").GetString();
      var output = this.Outputs.FirstOrDefault(o => o.Id == id);
      if (output is null)
      {
        output = new ExpansionOutputService(this.rest, id);
        this.Outputs.Add(output);
      }

      output.Update(port);
    }
  }
}

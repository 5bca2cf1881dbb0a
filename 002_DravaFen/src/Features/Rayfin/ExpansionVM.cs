using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Rayfin;

public partial class ExpansionVM : ObservableObject
{
  private readonly RestHelper rest;
  private string expansionType;
  private RelayCommand refreshCmd;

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
                                      this.rest.RestHelper_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.rest.ReceivedExpansionPorts)));
                                    }));

  public System.Collections.ObjectModel.ObservableCollection<ExpansionOutputService> Outputs { get; } = new();
}

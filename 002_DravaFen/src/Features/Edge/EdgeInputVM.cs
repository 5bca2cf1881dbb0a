using SoldeNia.WPF.Shared.Abstractions;
using SymeBex.FenreRia.Models;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Infrastructure.Settings;
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Shared.AudioInput;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using SymeBex.FenreRia.Interfaces;
using System.Windows.Media;
using System.Runtime.Versioning;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using CommunityToolkit.Mvvm.Messaging;

namespace DravaFen.Features.Edge;

[System.Reflection.Obfuscation(Exclude = true)]
public partial class EdgeInputVM : ObservableObject, IPreviewInputVM, ISetting, IId
{
    private readonly IReadOnlyAudioInputState audioInputState;
    private readonly IDialogService dialog;
    private readonly IStreamInput[] inputs;
    private readonly ObservableCollection<EdgeSource> sourceRepo;
    private string address;
    private RelayCommand copyUrlCmd;
    /// <summary>
    /// Nullable to allow a third state besides started and stopped.
    /// </summary>
    private bool? isStarted;
    private RelayCommand refreshCmd;
    private EdgeChannel selectedChannel;
    private int selectedChannelIndex;
    private IStreamInput selectedInput;
    private EdgeSource selectedSource;
    private RelayCommand startCmd;
    private RelayCommand stopCmd;
    private string summary;

    public string Address => address;

    [JsonIgnore]
    public string InputType => ToString();

    /// <summary>
    /// Forwards property changes raised by an input so bindings on this view model refresh.
    /// </summary>
    private void OnInputPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        PropertChanged(e);
    }

    [JsonIgnore]
    public RelayCommand StartCmd { get; }

    /// <summary>
    /// InputType returns this string, so it is the label shown for this input kind.
    /// </summary>
    public override string ToString()
    {
        return "SecureEdge";
    }

    /// <summary>
    /// Not JsonIgnore, so the summary text is saved with the settings.
    /// </summary>
    public string Summary => summary;

    [JsonIgnore]
    public RelayCommand RefreshCmd { get; }

    /// <summary>
    /// Saved index of the selected channel; SelectedChannel itself is JsonIgnore and is not
    /// persisted.
    /// </summary>
    public int SelectedChannelIndex => selectedChannelIndex;

    [JsonIgnore]
    public PathGeometry Icon { get; }

    /// <summary>
    /// Persisted selected source; its Channels are JsonIgnore, so only the Identity part is saved.
    /// </summary>
    public EdgeSource SelectedSource => selectedSource;

    public bool? IsStarted => isStarted;

    [JsonIgnore]
    public RelayCommand CopyUrlCmd { get; }

    /// <summary>
    /// Primary key used when the setting is stored.
    /// </summary>
    [PrimaryKey]
    public int Id { get; set; }

    [JsonIgnore]
    public EdgeChannel SelectedChannel => selectedChannel;

    public event EventHandler<bool?> IsStartedChanged;

    [JsonIgnore]
    public RelayCommand StopCmd { get; }

    private void PropertChanged(PropertyChangedEventArgs e)
    {
        throw new NotImplementedException("gap: issue 12");
    }
}

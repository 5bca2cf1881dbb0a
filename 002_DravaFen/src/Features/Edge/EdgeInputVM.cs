/*
 * View model that receives an Edge channel as an input. The user picks a source and a channel
 * index. StartAsync stops any running input and picks the MPLink input whose transmission type
 * matches the channel's Type, falling back to the first input. It then records the channel,
 * address and summary, and starts that input on the channel address. StopAsync stops and forgets
 * the chosen input, and each change of IsStarted is relayed through IsStartedChanged.
 */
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
    /// This is null until the first start or stop, and true or false afterwards.
    /// </summary>
    private bool? isStarted;
    private RelayCommand refreshCmd;
    private EdgeChannel selectedChannel;
    /// <summary>
    /// This is an index into the selected source's Channels; an index past the end makes StartAsync
    /// show a message instead of starting.
    /// </summary>
    private int selectedChannelIndex;
    private IStreamInput selectedInput;
    private EdgeSource selectedSource;
    private RelayCommand startCmd;
    private RelayCommand stopCmd;
    private string summary;

    public string Address => address;

    [JsonIgnore]
    public string InputType => ToString();

    private void OnInputPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(e.PropertyName);
    }

    [JsonIgnore]
    public RelayCommand StartCmd => startCmd ??= new RelayCommand(() => _ = StartAsync());

    public override string ToString()
    {
        // The same text serves as InputType and as the caption of ShowMessage's dialog.
        return "SecureEdge";
    }

    public string Summary => summary;

    /// <summary>
    /// Finds the selected source again in the server's list, which holds its channels.
    /// </summary>
    [JsonIgnore]
    public RelayCommand RefreshCmd => refreshCmd ??= new RelayCommand(() =>
        SelectedSource = sourceRepo.FirstOrDefault(s => s.Identity == selectedSource?.Identity) ?? selectedSource);

    public int SelectedChannelIndex { get => selectedChannelIndex; set => Set(ref selectedChannelIndex, value); }

    [JsonIgnore]
    public PathGeometry Icon { get; }

    public EdgeSource SelectedSource { get => selectedSource; set => Set(ref selectedSource, value); }

    public bool? IsStarted => isStarted;

    [JsonIgnore]
    public RelayCommand CopyUrlCmd => copyUrlCmd ??= new RelayCommand(() => System.Windows.Clipboard.SetText(address ?? string.Empty));

    [PrimaryKey]
    public int Id { get; set; }

    [JsonIgnore]
    public EdgeChannel SelectedChannel => selectedChannel;

    public event EventHandler<bool?> IsStartedChanged;

    [JsonIgnore]
    public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() => _ = StopAsync());

    /// <summary>
    /// The copy that the settings store reads back.
    /// </summary>
    [JsonConstructor]
    private EdgeInputVM()
    {
    }

    /// <summary>
    /// The sources are the Edge server's list; an input whose transmission type is the channel's
    /// receives it.
    /// </summary>
    public EdgeInputVM(IStreamInput[] inputs, ObservableCollection<EdgeSource> sourceRepo, IDialogService dialog)
    {
        this.inputs = inputs;
        this.sourceRepo = sourceRepo;
        this.dialog = dialog;
    }

    public async Task StartAsync()
    {
        // ElementAtOrDefault gives null for a missing source, for missing channels or for an index
        // out of range; for example, index 3 on a two-channel source yields null.
        var channel = selectedSource?.Channels?.ElementAtOrDefault(selectedChannelIndex);
        if (channel is null)
        {
            ShowMessage("Select a source and one of its channels.");
            return;
        }
        // Stopping first means a second start does not leave the earlier input running.
        await StopAsync();
        // Only MPLink inputs are matched by type; when none matches, First() takes the first input
        // of any kind, and it throws if the array is empty.
        selectedInput = inputs.OfType<MPLink>().FirstOrDefault(i => i.TransmissionType.ToString() == channel.Type) ?? inputs.First();
        Set(ref selectedChannel, channel, nameof(SelectedChannel));
        Set(ref address, channel.Address, nameof(Address));
        Set(ref summary, $"{selectedSource.Identity?.ComputerName} {channel.Name}", nameof(Summary));
        // If the input fails to start, the exception propagates and IsStarted keeps whatever
        // StopAsync left.
        await selectedInput.StartAsync(address);
        SetIsStarted(true);
    }

    public async Task StopAsync()
    {
        // With no input chosen there is nothing to stop, and IsStarted keeps its value.
        if (selectedInput is null) return;
        await selectedInput.StopAsync();
        selectedInput = null;
        SetIsStarted(false);
    }

    private void SetIsStarted(bool value)
    {
        // Set returns true only when the value changed, so the event fires once per real
        // transition.
        if (Set(ref isStarted, value, nameof(IsStarted))) IsStartedChanged?.Invoke(this, value);
    }

    /// <summary>
    /// With no dialog service, as after the parameterless constructor, the message is dropped.
    /// </summary>
    private void ShowMessage(string message) => dialog?.ShowDialog(message, ToString(), System.Windows.MessageBoxButton.OK);
}

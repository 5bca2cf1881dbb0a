/*
 * View model for the Edge output panel. It keeps its own copy of the stream settings, with
 * defaults of the first encoder, 30 fps, bitrate 2000 and audio bitrate 64. It pushes them into
 * the shared EdgeOutputService only when StartCmd runs. Address and streaming-state changes come
 * back from the service through the dispatcher, so the view shows the streamer the service chose.
 * A start failure raised as EdgeStreamingException is shown in a dialog.
 */
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using SoldeNia.WPF.Infrastructure.Settings;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using System.Drawing;
using SymeBex.FenreRia.Interfaces;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.Runtime.Versioning;
using System.Text.Json.Serialization;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using CommunityToolkit.Mvvm.Messaging;

namespace DravaFen.Features.Edge;

[System.Reflection.Obfuscation(Exclude = true)]
public class EdgeOutputVM : ObservableObject, ISetting, IId
{
    private readonly IDialogService dialogService;
    private readonly IDispatcher dispatcher;
    private readonly EdgeOutputService edgeOutput;
    private string address;
    private int audioBitrate;
    private int bitrate;
    private RelayCommand copyUrlCmd;
    private string encoder;
    private double framerate;
    private bool isAudioEnabled;
    private bool? isStreaming;
    private Size resolution;
    private ISoldeNiaStream selectedStreamer;
    private RelayCommand startCmd;
    private RelayCommand stopCmd;

    /// <summary>
    /// The copy that the settings store reads back.
    /// </summary>
    [JsonConstructor]
    private EdgeOutputVM()
    {
    }

    public EdgeOutputVM(EdgeOutputService edgeOutput, IEnumerable<ISoldeNiaStream> streamers, IDialogService dialogService, IDispatcher dispatcher)
    {
        this.edgeOutput = edgeOutput;
        this.dialogService = dialogService;
        this.dispatcher = dispatcher;
        // The constructor copies the injected sequence into a new collection for the view to bind
        // to.
        Streamers = new ObservableCollection<ISoldeNiaStream>(streamers);
        // The choice lists are the service's own, so the panel offers exactly the values the
        // service defines.
        BitRates = edgeOutput.BitRates;
        Resolutions = edgeOutput.Resolutions;
        Encoders = edgeOutput.Encoders;
        FrameRates = edgeOutput.FrameRates;
        // First() throws if the service offers no encoders.
        encoder = Encoders.First();
        // Resolution gets no default here and stays 0×0 until the user or the settings store sets
        // it.
        framerate = 30;
        bitrate = 2000;
        audioBitrate = 64;
        // Service events are raised from async code, so each update goes through the dispatcher
        // before the property change is raised.
        edgeOutput.AddressChanged += (s, e) => dispatcher.Invoke(() => Set(ref address, e, nameof(Address)));
        edgeOutput.IsStreamingChanged += (s, e) => dispatcher.Invoke(() =>
        {
            // The streamer is read on each change because the service picks it only inside
            // StartAsync.
            Set(ref selectedStreamer, edgeOutput.SelectedStreamer, nameof(SelectedStreamer));
            Set(ref isStreaming, e, nameof(IsStreaming));
        });
    }

    /// <summary>
    /// Tells the user why the output did not start.
    /// </summary>
    private void ShowError(string message)
    {
        dispatcher.Invoke(() => dialogService.ShowDialog(message, "Edge output", System.Windows.MessageBoxButton.OK));
    }

    public int BitRate { get => bitrate; set => Set(ref bitrate, value); }

    [JsonIgnore]
    public ObservableCollection<ISoldeNiaStream> Streamers { get; }

    [JsonIgnore]
    public ISoldeNiaStream SelectedStreamer => selectedStreamer;

    [JsonIgnore]
    public RelayCommand CopyUrlCmd => copyUrlCmd ??= new RelayCommand(() => System.Windows.Clipboard.SetText(address ?? string.Empty));

    /// <summary>
    /// The service matches this against each streamer's TransmissionType text; null or no match
    /// means the first streamer.
    /// </summary>
    public string SelectedStreamerType { get; set; }

    [JsonIgnore]
    public IEnumerable<int> BitRates { get; }

    [JsonIgnore]
    public virtual IEnumerable<Size> Resolutions { get; }

    [JsonIgnore]
    public IEnumerable<string> Encoders { get; }

    [JsonConverter(typeof(SizeJsonConverter))]
    public Size Resolution { get => resolution; set => Set(ref resolution, value); }

    [PrimaryKey]
    public int Id { get; set; }

    public double FrameRate { get => framerate; set => Set(ref framerate, value); }

    /// <summary>
    /// Hands this output's settings to the service and starts it on the selected input.
    /// </summary>
    [JsonIgnore]
    public RelayCommand StartCmd => startCmd ??= new RelayCommand(async () =>
    {
        // Settings are copied just before starting, so edits made while streaming take effect only
        // at the next start.
        edgeOutput.BitRate = bitrate;
        edgeOutput.FrameRate = framerate;
        edgeOutput.Resolution = resolution;
        edgeOutput.Encoder = encoder;
        edgeOutput.AudioBitrate = audioBitrate;
        edgeOutput.IsAudioEnabled = isAudioEnabled;
        try
        {
            // Only EdgeStreamingException is turned into a dialog; other exceptions are not
            // handled here.
            await edgeOutput.StartAsync(SelectedInput, SelectedStreamerType);
        }
        catch (EdgeStreamingException e)
        {
            ShowError(e.Message);
        }
    });

    [JsonIgnore]
    public EdgeOutputService EdgeOutput => edgeOutput;

    /// <summary>
    /// Where the output sends: the Edge server and the streamers, stopped when disposed.
    /// </summary>
    [JsonIgnore]
    public EdgeOutputService Destinations => edgeOutput;

    [JsonIgnore]
    public IEnumerable<double> FrameRates { get; }

    public int AudioBitrate { get => audioBitrate; set => Set(ref audioBitrate, value); }

    public bool IsAudioEnabled { get => isAudioEnabled; set => Set(ref isAudioEnabled, value); }

    public string Encoder { get => encoder; set => Set(ref encoder, value); }

    [JsonIgnore]
    public IPreviewInput SelectedInput { get; set; }

    public bool? IsStreaming => isStreaming;

    [JsonIgnore]
    public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() => _ = edgeOutput.StopAsync());

    public string Address => address;
}

/*
 * View model for an IP camera input played through an MPLink. ConnectAsync takes an address and
 * records it as RTSPAddress and in RecentAddresses. It derives the host for IPAddress and builds
 * the property string from Parameters and the chosen pixel format. It then restarts the link on
 * that address; failures are logged and shown. The link's own events drive HasVideo and IsStarted,
 * which are relayed through HasVideoChanged and IsStartedChanged. StopAsync and both stop commands
 * simply stop the link.
 */
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Logging;
using MPLATFORMLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Shared.AudioInput;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.NetworkInformation;
using SoldeNia.WPF.Shared.Unsorted;
using System.Text.Json.Serialization;
using SymeBex.FenreRia.Models;
using System.Collections.ObjectModel;
using SoldeNia.WPF.Shared.Dispatch;
using System.Text.Encodings.Web;
using System.Text.Json;
using SoldeNia.WPF.Shared.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using System.Timers;
using SoldeNia.WPF.Infrastructure.Logging.Data;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.EthernetInput;

[System.Reflection.Obfuscation(Exclude = true)]
public partial class MPLinkInputVM : ObservableObject, ISetting, IId, IPreviewInputVM
{
    protected readonly IDialogService dialog;
    private readonly IReadOnlyAudioInputState audioInputState;
    private readonly IDispatcher dispatcher;
    private readonly ILogger logger;
    private readonly MPLink mpLink;
    private readonly Timer statsTimer;
    private bool advancedMode;
    private RelayCommand autoDetectConnectCmd;
    private float buffer;
    private string cameraName;
    private RelayCommand connectCmd;
    private RelayCommand disconnectCmd;
    private string fullStats;
    private bool hasVideo;
    private string ipAddress;
    private bool isLowLatencyMode;
    /// <summary>
    /// This mirrors the link's last reported state and stays null until the link reports.
    /// </summary>
    private bool? isStarted;
    private string parameters;
    /// <summary>
    /// The default value means no pixel format is added to the link's properties.
    /// </summary>
    private eMFCC pixelFormat;
    private string resolution;
    private string rtspAddress;
    private string selectedDecoder;
    private string selectedFramerate;
    private KeyValuePair<string, Size> selectedResolution;
    private string stats;
    private RelayCommand stopCmd;
    private string summary;
    private int timeout;
    private string transport;
    /// <summary>
    /// The address box binds to this; it is not saved, and ConnectCmd passes it to ConnectAsync.
    /// </summary>
    private string userEnteredAddress;
    private string videoCodec;

    [JsonIgnore]
    public bool AdvancedMode => advancedMode;

    public string SelectedFramerate => selectedFramerate;

    /// <summary>
    /// Exposes the rtspAddress field; the saved address is set back at the next start.
    /// </summary>
    public string RTSPAddress { get => rtspAddress; set => Set(ref rtspAddress, value); }

    [JsonIgnore]
    public RelayCommand AutoDetectConnectCmd { get; }

    public string SelectedDecoder => selectedDecoder;

    public bool? IsStarted => isStarted;

    [JsonIgnore]
    public string InputType => ToString();

    [JsonIgnore]
    public RelayCommand DisconnectCmd => disconnectCmd ??= new RelayCommand(() => _ = StopAsync());

    public event EventHandler<bool?> IsStartedChanged;

    public bool IsLowLatencyMode => isLowLatencyMode;

    public event EventHandler<bool> HasVideoChanged;

    [JsonIgnore]
    public IEnumerable<string> Decoders { get; }

    /// <summary>
    /// The command reads userEnteredAddress when it runs, so it uses the text as typed at that
    /// moment.
    /// </summary>
    [JsonIgnore]
    public RelayCommand ConnectCmd => connectCmd ??= new RelayCommand(() => _ = ConnectAsync(userEnteredAddress));

    [JsonIgnore]
    public Dictionary<string, Size> ResSizes { get; }

    [JsonIgnore]
    public Dictionary<eMFCC, string> PixelFormats { get; }

    [JsonIgnore]
    public string FullStats => fullStats;

    public string Transport => transport;

    [JsonIgnore]
    public string Stats => stats;

    public string Resolution => resolution;

    public string IPAddress => ipAddress;

    [JsonIgnore]
    public IEnumerable<string> Framerates { get; }

    public override string ToString()
    {
        return "IP Camera";
    }

    [JsonIgnore]
    public PathGeometry Icon { get; protected set; }

    [JsonIgnore]
    public string Summary => summary;

    [JsonIgnore]
    public bool HasVideo => hasVideo;

    [PrimaryKey]
    public int Id { get; set; }

    /// <summary>
    /// This handler is attached to the link's Disconnected event.
    /// </summary>
    private void OnVideoLost(object sender, EventArgs e)
    {
        SetHasVideo(false);
    }

    [JsonIgnore]
    public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() => _ = StopAsync());

    public string CameraName => cameraName;

    [JsonIgnore]
    public string UserEnteredAddress { get => userEnteredAddress; set => Set(ref userEnteredAddress, value); }

    [JsonIgnore]
    public float Buffer => buffer;

    [JsonIgnore]
    public KeyValuePair<string, Size> SelectedResolution => selectedResolution;

    /// <summary>
    /// Newest addresses come first; an address already listed is neither moved nor added again.
    /// </summary>
    public ObservableCollection<string> RecentAddresses { get; set; }

    [JsonIgnore]
    public eMFCC PixelFormat { get => pixelFormat; set => Set(ref pixelFormat, value); }

    public int Timeout => timeout;

    public string Parameters { get => parameters; set => Set(ref parameters, value); }

    [JsonIgnore]
    public int MaxRetries { get; set; }

    private void OnVideoDetected(object sender, EventArgs e)
    {
        SetHasVideo(true);
    }

    /// <summary>
    /// The copy that the settings store reads back.
    /// </summary>
    [JsonConstructor]
    protected MPLinkInputVM()
    {
    }

    public MPLinkInputVM(MPLink mpLink, IDialogService dialog, ILogger logger)
    {
        this.mpLink = mpLink;
        this.dialog = dialog;
        this.logger = logger;
        // Each eMFCC value maps to its name without the eMFCC_ prefix, and that text becomes the
        // pixel_format property value.
        PixelFormats = Enum.GetValues<eMFCC>().ToDictionary(f => f, f => f.ToString().Replace("eMFCC_", string.Empty));
        // A fresh list is made here; the parameterless constructor leaves it for the JSON to
        // supply.
        RecentAddresses = new ObservableCollection<string>();
        mpLink.Connected += OnVideoDetected;
        mpLink.Disconnected += OnVideoLost;
        mpLink.IsStartedChanged += (s, started) =>
        {
            Set(ref isStarted, started, nameof(IsStarted));
            // Any state other than true, null included, clears HasVideo.
            if (started != true) SetHasVideo(false);
            IsStartedChanged?.Invoke(this, started);
        };
    }

    /// <summary>
    /// Plays the address with the parameters and pixel format chosen, and keeps it as the address to
    /// connect to at the next start.
    /// </summary>
    public async Task ConnectAsync(string address)
    {
        // An empty or whitespace address is ignored without a message.
        if (string.IsNullOrWhiteSpace(address)) return;
        Set(ref rtspAddress, address, nameof(RTSPAddress));
        Set(ref ipAddress, Uri.TryCreate(address, UriKind.Absolute, out var uri) ? uri.Host : address, nameof(IPAddress));
        if (!RecentAddresses.Contains(address)) RecentAddresses.Insert(0, address);
        // For example, parameters "latency=100" with a format named X give "latency=100
        // pixel_format=X"; with the default format the parameters pass unchanged.
        var properties = pixelFormat == default ? parameters : $"{parameters} pixel_format={PixelFormats[pixelFormat]}";
        try
        {
            // A running link is stopped first, so connecting again switches the address instead of
            // adding a second stream.
            if (mpLink.IsStarted == true) await mpLink.StopAsync();
            await mpLink.StartAsync(address, properties);
        }
        catch (Exception e)
        {
            // The log gets the full exception, while the dialog gets only its message.
            logger?.LogMessage(SoldeNiaLogCategory.AppEvent, SoldeNiaLogSeverity.Warning, e.ToString(), $"{this} could not connect to {address}");
            ShowError($"Could not connect to {address}: {e.Message}");
        }
    }

    /// <summary>
    /// RTSPAddress is not cleared here, so the next start reconnects to the same address.
    /// </summary>
    public Task StopAsync() => mpLink.StopAsync();

    /// <summary>
    /// The input this plays on, which the channel's preview shows.
    /// </summary>
    [JsonIgnore]
    public MPLink Link => mpLink;

    private void ShowError(string message) => dialog?.ShowDialog(message, ToString(), System.Windows.MessageBoxButton.OK);

    private void SetHasVideo(bool value)
    {
        // Set returns true only on a change, so HasVideoChanged fires once per transition.
        if (Set(ref hasVideo, value, nameof(HasVideo))) HasVideoChanged?.Invoke(this, value);
    }
}

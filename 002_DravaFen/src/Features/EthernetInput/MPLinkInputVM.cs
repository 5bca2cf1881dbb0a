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
    /// Nullable so a third state, neither started nor stopped, can be represented.
    /// </summary>
    private bool? isStarted;
    private string parameters;
    private eMFCC pixelFormat;
    private string resolution;
    private string rtspRTSPAddress;
    private string selectedDecoder;
    private string selectedFramerate;
    private KeyValuePair<string, Size> selectedResolution;
    private string stats;
    private RelayCommand stopCmd;
    private string summary;
    private int timeout;
    private string transport;
    private string userEnteredAddress;
    private string videoCodec;

    /// <summary>
    /// Properties marked JsonIgnore are runtime or UI state and are left out of the saved settings;
    /// the rest are persisted.
    /// </summary>
    [JsonIgnore]
    public bool AdvancedMode => advancedMode;

    public string SelectedFramerate => selectedFramerate;

    /// <summary>
    /// Exposes the rtspRTSPAddress field.
    /// </summary>
    public string RTSPAddress => rtspRTSPAddress;

    [JsonIgnore]
    public RelayCommand AutoDetectConnectCmd { get; }

    public string SelectedDecoder => selectedDecoder;

    public bool? IsStarted => isStarted;

    [JsonIgnore]
    public string InputType => ToString();

    [JsonIgnore]
    public RelayCommand DisconnectCmd { get; }

    public event EventHandler<bool?> IsStartedChanged;

    public bool IsLowLatencyMode => isLowLatencyMode;

    public event EventHandler<bool> HasVideoChanged;

    [JsonIgnore]
    public IEnumerable<string> Decoders { get; }

    [JsonIgnore]
    public RelayCommand ConnectCmd { get; }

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

    /// <summary>
    /// InputType returns this string, so it is the label shown for this input kind.
    /// </summary>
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

    /// <summary>
    /// Primary key used when the setting is stored; it is the only member here marked as a key.
    /// </summary>
    [PrimaryKey]
    public int Id { get; set; }

    /// <summary>
    /// Clears hasVideo without raising HasVideoChanged or a property change, so bindings keep the
    /// old value until something else notifies.
    /// </summary>
    private void OnVideoLost(object sender, EventArgs e)
    {
        hasVideo = false;
    }

    [JsonIgnore]
    public RelayCommand StopCmd { get; }

    public string CameraName => cameraName;

    [JsonIgnore]
    public string UserEnteredAddress => userEnteredAddress;

    [JsonIgnore]
    public float Buffer => buffer;

    [JsonIgnore]
    public KeyValuePair<string, Size> SelectedResolution => selectedResolution;

    /// <summary>
    /// Not JsonIgnore, so the recent address list is saved with the settings.
    /// </summary>
    public ObservableCollection<string> RecentAddresses { get; set; }

    [JsonIgnore]
    public eMFCC PixelFormat => pixelFormat;

    public int Timeout => timeout;

    public string Parameters => parameters;

    /// <summary>
    /// JsonIgnore, so MaxRetries is not restored from saved settings and starts at its default.
    /// </summary>
    [JsonIgnore]
    public int MaxRetries { get; set; }

    /// <summary>
    /// Sets hasVideo without raising HasVideoChanged; mirrors OnVideoLost.
    /// </summary>
    private void OnVideoDetected(object sender, EventArgs e)
    {
        hasVideo = true;
    }

    public MPLinkInputVM(MPLink mpLink, IDialogService dialog, ILogger logger)
    {
        this.mpLink = mpLink;
        this.dialog = dialog;
        this.logger = logger;
    }

    /// <summary>
    /// Plays the address.
    /// </summary>
    public async Task ConnectAsync(string address)
    {
        Set(ref rtspRTSPAddress, address, nameof(RTSPAddress));
        Set(ref ipAddress, Uri.TryCreate(address, UriKind.Absolute, out var uri) ? uri.Host : address, nameof(IPAddress));
        await mpLink.StartAsync(address, parameters);
    }
}

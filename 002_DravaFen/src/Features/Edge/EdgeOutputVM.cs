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
    /// <summary>
    /// Settings here mirror EdgeOutputService, which keeps its own copies of the same fields.
    /// </summary>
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
    /// Read-only view of the bitrate field, which is separate from the service's own BitRate.
    /// </summary>
    public int BitRate => bitrate;

    [JsonIgnore]
    public ObservableCollection<ISoldeNiaStream> Streamers { get; }

    [JsonIgnore]
    public ISoldeNiaStream SelectedStreamer => selectedStreamer;

    [JsonIgnore]
    public RelayCommand CopyUrlCmd { get; }

    /// <summary>
    /// Settable string saved with the settings, separate from the JsonIgnore SelectedStreamer
    /// object.
    /// </summary>
    public string SelectedStreamerType { get; set; }

    [JsonIgnore]
    public IEnumerable<int> BitRates { get; }

    /// <summary>
    /// Virtual so a derived view model can offer a different resolution list.
    /// </summary>
    [JsonIgnore]
    public virtual IEnumerable<Size> Resolutions { get; }

    [JsonIgnore]
    public IEnumerable<string> Encoders { get; }

    /// <summary>
    /// Size needs a custom converter for System.Text.Json to write it.
    /// </summary>
    [JsonConverter(typeof(SizeJsonConverter))]
    public Size Resolution => resolution;

    [PrimaryKey]
    public int Id { get; set; }

    public double FrameRate => framerate;

    [JsonIgnore]
    public RelayCommand StartCmd { get; }

    /// <summary>
    /// JsonIgnore, so the service is not serialized as part of this setting.
    /// </summary>
    [JsonIgnore]
    public EdgeOutputService EdgeOutput => edgeOutput;

    [JsonIgnore]
    public IEnumerable<double> FrameRates { get; }

    public int AudioBitrate => audioBitrate;

    public bool IsAudioEnabled => isAudioEnabled;

    public string Encoder => encoder;

    /// <summary>
    /// JsonIgnore here, whereas the service's SelectedInput is not marked that way.
    /// </summary>
    [JsonIgnore]
    public IPreviewInput SelectedInput { get; }

    /// <summary>
    /// Null means neither streaming nor stopped.
    /// </summary>
    public bool? IsStreaming => isStreaming;

    [JsonIgnore]
    public RelayCommand StopCmd { get; }

    public string Address => address;
}

using System.Drawing;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Edge;

public class EdgeOutputService
{
    private readonly EdgeDataOutputService dataOutput;
    private readonly IEnumerable<IPreviewInput> inputs;
    private readonly EdgeServerModel model;
    private readonly IEnumerable<ISoldeNiaStream> outputs;
    private readonly VideoScalingService scaler;
    private string address;
    private int audioBitrate;
    private int bitrate;
    private string encoder;
    private double framerate;
    private bool isAudioEnabled;
    /// <summary>
    /// Null means neither streaming nor stopped.
    /// </summary>
    private bool? isStreaming;
    private Size resolution;
    private ISoldeNiaStream selectedStreamer;

    /// <summary>
    /// Separate from FrameRate; the setter is private, so only this class can set it.
    /// </summary>
    public double FPS { get; private set; }

    [JsonIgnore]
    public IEnumerable<int> BitRates { get; }

    public bool? IsStreaming => isStreaming;

    public string Encoder
    {
        get => encoder;
        set => encoder = value;
    }

    public event EventHandler<string> AddressChanged;

    public double FrameRate
    {
        get => framerate;
        set => framerate = value;
    }

    /// <summary>
    /// Fixed at 1935 regardless of configuration.
    /// </summary>
    public int SRTPort => 1935;

    /// <summary>
    /// Lists marked JsonIgnore are choice lists for the UI; only the selected values are saved.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<double> FrameRates { get; }

    [JsonIgnore]
    public string Room { get; }

    [JsonIgnore]
    public virtual IEnumerable<Size> Resolutions { get; }

    /// <summary>
    /// Size needs a custom converter for System.Text.Json to read and write it.
    /// </summary>
    [JsonConverter(typeof(SizeJsonConverter))]
    public Size Resolution
    {
        get => resolution;
        set => resolution = value;
    }

    /// <summary>
    /// Get-only and not JsonIgnore, so it is written to JSON but not read back.
    /// </summary>
    public IPreviewInput SelectedInput { get; }

    /// <summary>
    /// Setter is private, so only this class can change the active streamer.
    /// </summary>
    [JsonIgnore]
    public ISoldeNiaStream SelectedStreamer
    {
        get => selectedStreamer;
        private set => selectedStreamer = value;
    }

    public event EventHandler<bool?> IsStreamingChanged;

    [JsonIgnore]
    public IEnumerable<string> Encoders { get; }

    public int BitRate
    {
        get => bitrate;
        set => bitrate = value;
    }

    public string IP { get; }

    public bool IsAudioEnabled
    {
        get => isAudioEnabled;
        set => isAudioEnabled = value;
    }

    public string Address => address;

    public bool IsInputStarted { get; }

    public int AudioBitrate
    {
        get => audioBitrate;
        set => audioBitrate = value;
    }

    /// <summary>
    /// Get-only, so the value is not restored from saved settings.
    /// </summary>
    public int WebRTCPort { get; }

    public string Key { get; }
}

/*
 * Streams a preview input to the Edge server and describes the result so it can be published.
 * StartAsync needs an input and a resolved server address. It picks a streamer by transmission
 * type and copies the bitrate, encoder and audio bitrate into an SRT streamer. It then learns this
 * machine's local IP toward the server and starts the scaled input. Last, it builds the viewer
 * address from the server URL, Room and Key, and starts the data relay. StopAsync undoes this, and
 * each state change raises both IsStartedChanged and IsStreamingChanged.
 */
using System.Drawing;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Text.Json.Serialization;
using System.Net.Sockets;
using DravaFen.Features.Output;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Edge;

public class EdgeOutputService : IStreamOutput, IDisposable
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
    private bool? isStreaming;
    private Size resolution;
    private ISoldeNiaStream selectedStreamer;

    public EdgeOutputService(EdgeServerModel model, IEnumerable<ISoldeNiaStream> outputs, VideoScalingService scaler, EdgeDataOutputService dataOutput)
    {
        this.model = model;
        this.outputs = outputs;
        this.scaler = scaler;
        this.dataOutput = dataOutput;
        // Room and Key are fixed for the instance's lifetime, so the address path stays the same
        // across restarts; Key is a fresh 32-hex-digit GUID per instance.
        Room = Environment.MachineName;
        Key = Guid.NewGuid().ToString("N");
        BitRates = new[] { 500, 1000, 2000, 4000, 8000 };
        FrameRates = new[] { 15, 25, 29.97, 30, 50, 60 };
        Resolutions = new[] { new Size(640, 360), new Size(1280, 720), new Size(1920, 1080) };
        Encoders = new[] { "mpeg4", "n265" };
    }

    public event EventHandler<bool> IsStartedChanged;

    public bool IsStarted => isStreaming == true;

    /// <summary>
    /// This is the IStreamOutput entry point; an argument that is not an IPreviewInput throws
    /// InvalidCastException, and the streamer falls back to the first one.
    /// </summary>
    public Task StartAsync(object input) => StartAsync((IPreviewInput)input, null);

    /// <summary>
    /// Streams the input, at the chosen size and rate, with the streamer of the given type (the first
    /// one when none is named), and gives the address the Edge server shows it at.
    /// </summary>
    public async Task StartAsync(IPreviewInput input, string streamerType)
    {
        SelectedInput = input ?? throw new EdgeStreamingException("Input must be selected");
        if (model.Address is null) throw new EdgeStreamingException("Edge server must be connected");
        // A null or unknown streamerType matches nothing, so the first streamer is used; First()
        // throws when no streamers exist.
        SelectedStreamer = outputs.FirstOrDefault(o => o.TransmissionType.ToString() == streamerType) ?? outputs.First();
        if (SelectedStreamer is SRTStreamer srt)
        {
            srt.BitRate = bitrate;
            srt.Encoder = encoder;
            srt.AudioBitrate = audioBitrate;
        }
        // Connecting a UDP socket sends no packet but makes the OS choose a route, so
        // LocalEndPoint shows which local address reaches the server; the socket is closed right
        // after.
        using (var socket = new Socket(model.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
        {
            socket.Connect(model.Address, model.Port);
            IP = ((System.Net.IPEndPoint)socket.LocalEndPoint).Address.ToString();
        }
        // The streamer starts before FPS and the address are set, so a failed start leaves the
        // earlier address and streaming state in place.
        await SelectedStreamer.StartAsync(scaler.Scale(input, resolution, framerate));
        FPS = framerate;
        address = $"{model.Url}/{Room}/{Key}";
        AddressChanged?.Invoke(this, address);
        SetIsStreaming(true);
        dataOutput.Start();
    }

    /// <summary>
    /// The output counts as stopped even when its streamer fails to stop.
    /// </summary>
    public async Task StopAsync()
    {
        // The data relay stops first, so no lines go out while the streamer shuts down.
        dataOutput.Stop();
        try
        {
            // Before any start SelectedStreamer is null and this call throws, yet the finally
            // block still marks the output stopped.
            await SelectedStreamer.StopAsync();
        }
        finally
        {
            SetIsStreaming(false);
        }
    }

    private void SetIsStreaming(bool value)
    {
        // Both events carry the same value; EdgeSourcesService and EdgeOutputVM listen to
        // IsStreamingChanged.
        isStreaming = value;
        IsStartedChanged?.Invoke(this, value);
        IsStreamingChanged?.Invoke(this, value);
    }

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
    /// This fixed port is reported as the channel's Port and as the exported stream's IncomingPort.
    /// </summary>
    public int SRTPort => 1935;

    [JsonIgnore]
    public IEnumerable<double> FrameRates { get; }

    [JsonIgnore]
    public string Room { get; }

    [JsonIgnore]
    public virtual IEnumerable<Size> Resolutions { get; }

    [JsonConverter(typeof(SizeJsonConverter))]
    public Size Resolution
    {
        get => resolution;
        set => resolution = value;
    }

    public IPreviewInput SelectedInput { get; private set; }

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

    public string IP { get; private set; }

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

    public int WebRTCPort { get; }

    public string Key { get; }

    /// <summary>
    /// Stops the stream, as the program does at close.
    /// </summary>
    public void Dispose()
    {
        // StopAsync is not awaited, so Dispose returns before the streamer has stopped.
        if (IsStarted) _ = StopAsync();
    }
}

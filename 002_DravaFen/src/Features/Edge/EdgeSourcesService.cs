/*
 * Keeps the SignalR connection to the Edge server's /edge hub. Connecting replaces any earlier
 * hub, then joins under the machine name. Joining publishes one EdgeChannel per output, marks the
 * service connected and loads the sources with their channels into EdgeSources on the dispatcher.
 * Each output's streaming change updates its exported StreamOutput, sends OutputAdded or
 * OutputRemoved and republishes that channel. A server SourcesChanged call triggers a new refresh.
 */
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Infrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.SignalR.Client;
using DravaFen.Features.Channels;
using SoldeNia.WPF.Shared.Dispatch;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using DravaFen.Features.Output;
using SymeBex.Messaging.Models;

namespace DravaFen.Features.Edge;

public class EdgeSourcesService
{
    private readonly IDispatcher dispatcher;
    /// <summary>
    /// Each pair is an output and a function that gives its channel name; the function is called
    /// afresh each time the name is published or exported.
    /// </summary>
    private readonly (EdgeOutputService, Func<string>)[] outputs;
    private readonly IEnumerable<EdgeSource> sourceRepo;
    private string edgeServerAddress;
    private HubConnection hubConnection;
    private bool isConnected;
    private PeerService peerService;
    /// <summary>
    /// The array is built by Select, so exported[i] describes outputs[i].
    /// </summary>
    private readonly StreamOutput[] exported;
    private readonly SemaphoreSlim refreshing = new(1);

    public EdgeSourcesService(IDispatcher dispatcher, params (EdgeOutputService, Func<string>)[] outputs)
    {
        this.dispatcher = dispatcher;
        this.outputs = outputs;
        EdgeSources = new ObservableCollection<EdgeSource>();
        exported = outputs.Select(o => new StreamOutput(Array.Empty<object>(), new IStreamOutput[] { o.Item1 })).ToArray();
        for (var i = 0; i < outputs.Length; i++)
        {
            // The index is copied per iteration so each handler keeps its own value instead of the
            // loop's final one.
            var index = i;
            outputs[i].Item1.IsStreamingChanged += (s, streaming) =>
            {
                // The IP is the local address found at the output's last start, and null before
                // any start.
                exported[index].Stream.OutputURI = outputs[index].Item1.IP;
                exported[index].Stream.IncomingPort = outputs[index].Item1.SRTPort;
                if (streaming == true) WeakReferenceMessenger.Default.Send(new OutputAdded());
                else WeakReferenceMessenger.Default.Send(new OutputRemoved());
                // Publishing runs without being awaited and does nothing while the hub is not
                // connected.
                _ = PublishAsync(index);
            };
        }
    }

    /// <summary>
    /// Each Edge output under its channel name.
    /// </summary>
    /// <summary>
    /// The first channel's output, the one the program's communications go out on.
    /// </summary>
    public StreamOutput MainCommsOutputSource => exported.FirstOrDefault();

    public IEnumerable<(string, StreamOutput)> ExportedOutputs => outputs.Select((o, i) => (o.Item2(), exported[i]));

    /// <summary>
    /// Joins the Edge server's hub under this computer's name, offers it the channels of the outputs
    /// and lists its sources.
    /// </summary>
    public async Task ConnectAsync(string serverUrl, bool autoReconnect)
    {
        // Disposing the old hub first reports IsConnectedChanged(false) before the new hub is
        // built.
        await DisconnectAsync();
        edgeServerAddress = serverUrl;
        var builder = new HubConnectionBuilder().WithUrl(edgeServerAddress + "/edge");
        if (autoReconnect) builder.WithAutomaticReconnect();
        hubConnection = builder.Build();
        hubConnection.On("SourcesChanged", () => _ = RefreshAsync());
        hubConnection.Reconnecting += _ => SetIsConnected(false);
        // A reconnect repeats the whole join: name, channels, connected state and source list.
        hubConnection.Reconnected += _ => JoinAsync();
        hubConnection.Closed += _ => SetIsConnected(false);
        // If this throws, hubConnection keeps the new object but JoinAsync never runs, so the
        // service does not report itself connected.
        await hubConnection.StartAsync();
        await JoinAsync();
    }

    public async Task DisconnectAsync()
    {
        if (hubConnection is null) return;
        await hubConnection.DisposeAsync();
        hubConnection = null;
        await SetIsConnected(false);
    }

    /// <summary>
    /// One list at a time, so the last one asked for is the one that stays.
    /// </summary>
    public async Task RefreshAsync()
    {
        await refreshing.WaitAsync();
        try
        {
            // A missing hub throws inside the try, so the semaphore is still released.
            var sources = await (hubConnection ?? throw new EdgeStreamingException("Edge server must be connected")).InvokeAsync<EdgeSource[]>("GetSources");
            foreach (var source in sources)
            {
                // Each source costs one more hub call, made in sequence; three sources make four
                // calls in all.
                source.Channels = await hubConnection.InvokeAsync<EdgeChannel[]>("GetChannels", source.Identity.ConnectionId);
            }
            // Views bind this collection, so it is refilled on the dispatcher thread.
            dispatcher.Invoke(() =>
            {
                EdgeSources.Clear();
                foreach (var source in sources) EdgeSources.Add(source);
            });
            EdgeSourcesChanged?.Invoke(this, sources);
        }
        finally
        {
            refreshing.Release();
        }
    }

    private async Task JoinAsync()
    {
        await hubConnection.InvokeAsync("Join", Environment.MachineName);
        for (var i = 0; i < outputs.Length; i++) await PublishAsync(i);
        await SetIsConnected(true);
        await RefreshAsync();
    }

    private async Task PublishAsync(int index)
    {
        // This check comes first because outputs raise changes whether or not a hub is connected.
        if (hubConnection?.State != HubConnectionState.Connected) return;
        var output = outputs[index].Item1;
        await hubConnection.InvokeAsync("Publish", new EdgeChannel
        {
            Index = index,
            Name = outputs[index].Item2(),
            IsStreaming = output.IsStarted,
            Address = output.Address,
            Key = output.Key,
            Room = output.Room,
            IP = output.IP,
            Port = output.SRTPort,
            FPS = output.FPS,
            InputReslution = output.SelectedInput?.GetResolution() ?? default,
            Type = output.SelectedStreamer?.TransmissionType.ToString()
        });
    }

    /// <summary>
    /// It returns a completed task only so callers can await it; the event fires even when the
    /// value is unchanged.
    /// </summary>
    private Task SetIsConnected(bool value)
    {
        isConnected = value;
        IsConnectedChanged?.Invoke(this, value);
        return Task.CompletedTask;
    }

    public event EventHandler<IEnumerable<EdgeSource>> EdgeSourcesChanged;

    public ObservableCollection<EdgeSource> EdgeSources { get; }

    public bool IsConnected => isConnected;

    public HubConnection GetHubConnection()
    {
        return hubConnection;
    }

    public event EventHandler<bool> IsConnectedChanged;
}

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

namespace DravaFen.Features.Edge;

public class EdgeSourcesService
{
    private readonly IDispatcher dispatcher;
    /// <summary>
    /// Each output service is paired with a function that supplies a string for it on demand.
    /// </summary>
    private readonly (EdgeOutputService, Func<string>)[] outputs;
    private readonly IEnumerable<EdgeSource> sourceRepo;
    private string edgeServerAddress;
    private HubConnection hubConnection;
    private bool isConnected;
    private PeerService peerService;

    public event EventHandler<IEnumerable<EdgeSource>> EdgeSourcesChanged;

    /// <summary>
    /// Observable copy of the sources for binding; EdgeSourcesChanged carries the same data for
    /// code listeners.
    /// </summary>
    public ObservableCollection<EdgeSource> EdgeSources { get; }

    public bool IsConnected => isConnected;

    /// <summary>
    /// Returns the current field, which may be null before a connection has been built.
    /// </summary>
    public HubConnection GetHubConnection()
    {
        return hubConnection;
    }

    public event EventHandler<bool> IsConnectedChanged;
}

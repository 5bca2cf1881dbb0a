using SymeBex.FenreRia.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Net.NetworkInformation;
using SoldeNia.WPF.Infrastructure.Settings;
using System.Diagnostics.CodeAnalysis;

namespace DravaFen.Features.Edge;

public class EdgeDataOutputService
{
    /// <summary>
    /// A factory rather than a connection, so the current hub is fetched each time it is needed.
    /// </summary>
    private readonly Func<HubConnection> hub;
    private bool isStarted;
    /// <summary>
    /// Static, so the last sent value is shared across all instances of this service.
    /// </summary>
    private static string lastSent = "";

    /// <summary>
    /// Start and Stop only toggle the flag; they do not open or close the hub connection.
    /// </summary>
    public void Stop()
    {
        isStarted = false;
    }

    public void Start()
    {
        isStarted = true;
    }
}

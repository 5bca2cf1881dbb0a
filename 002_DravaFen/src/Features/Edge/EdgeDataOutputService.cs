/*
 * Forwards each data line that a DataRelayService raises to the Edge hub's SendData method, but
 * only between Start and Stop, and only when the line differs from the one sent just before it.
 */
using SymeBex.FenreRia.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Net.NetworkInformation;
using SoldeNia.WPF.Infrastructure.Settings;
using System.Diagnostics.CodeAnalysis;
using SoldeNia.WPF.Shared.Unsorted;

namespace DravaFen.Features.Edge;

public class EdgeDataOutputService
{
    private readonly Func<HubConnection> hub;
    private bool isStarted;
    /// <summary>
    /// Static, so the duplicate check spans every instance; for example, lines "A", "A", "B" invoke
    /// the hub twice.
    /// </summary>
    private static string lastSent = "";

    public EdgeDataOutputService(Func<HubConnection> hub, DataRelayService relay)
    {
        this.hub = hub;
        relay.DataReceived += (s, data) => _ = SendAsync(data);
    }

    /// <summary>
    /// Sends a data line to the Edge server while started, unless it was the last one sent.
    /// </summary>
    public async Task SendAsync(string data)
    {
        if (!isStarted || data == lastSent) return;
        lastSent = data;
        await hub().InvokeAsync("SendData", data);
    }

    public void Stop()
    {
        isStarted = false;
    }

    public void Start()
    {
        isStarted = true;
    }
}

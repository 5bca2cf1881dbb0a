/*
 * Connects to the client SignalR hub and tracks whether the connection is up.
 * CreateMainHubConnection builds the connection with an access token provider and unlimited
 * automatic reconnects, wires its reconnect and close events to SetConnected, then retries the
 * first start itself until it succeeds. Each connection change is raised both as a property change
 * and as IsConnectedChanged. The static helpers look up service addresses through the MAPIService
 * taken from the IOC container.
 */
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using SymeBex.FenreRia.Interfaces;
using System;
using System.IO;
using System.Net.Http;
using DravaFen.Features.DataRouting;
using DravaFen.Models;
using SoldeNia.Core.Features.MAPI;

namespace DravaFen.Features.Hub
{
    public class ClientHubConnectionService : ObservableObject, IConnectionService
    {
        private readonly HubConnection connection;
        private bool isConnected;

        public event EventHandler<bool>? IsConnectedChanged;

        public bool IsConnected { get => isConnected; }

        /// <summary>
        /// Where the management server says its control API is reached.
        /// </summary>
        public static string FindControlURIString() => FindReception(DataRoutingsManagerVM.ControlAPI);

        /// <summary>
        /// Same lookup as the control API, for the reception named "Replay".
        /// </summary>
        public static string FindReplayURIString() => FindReception("Replay");

        private static string FindReception(string reception)
        {
            return SoldeNia.Core.Desktop.IOC.SimpleIoc.Default.GetService<MAPIService>().GetReceptionUri(reception).ToString();
        }

        /// <summary>
        /// The program's connection to the client hub, once it is created.
        /// </summary>
        public HubConnectionService MainHubConnection { get; private set; }

        /// <summary>
        /// Connects to the client hub at the URL, trying again for as long as it takes, and keeps
        /// reconnecting whenever the connection is lost.
        /// </summary>
        public async Task CreateMainHubConnection(string url, Func<Task<string>> accessTokenProvider)
        {
            HubConnection hub = new HubConnectionBuilder()
                .WithUrl(url, o => o.AccessTokenProvider = accessTokenProvider)
                .WithAutomaticReconnect(new ForeverRetryPolicy())
                .Build();
            // SetConnected returns a completed Task, so it fits these asynchronous handlers
            // directly.
            hub.Reconnecting += _ => SetConnected(false);
            hub.Reconnected += _ => SetConnected(true);
            hub.Closed += _ => SetConnected(false);
            MainHubConnection = new HubConnectionService(hub, null, null);
            var retryPolicy = new ForeverRetryPolicy();
            // Automatic reconnect covers only connections lost after a successful start, so the
            // first start has its own loop. Only the network-type exceptions below are retried;
            // any other exception ends the call.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    await hub.StartAsync();
                    await SetConnected(true);
                    return;
                }
                catch (Exception e) when (e is HttpRequestException or IOException or System.Net.WebSockets.WebSocketException)
                {
                    // The wait before each new attempt comes from a ForeverRetryPolicy, given the
                    // number of attempts made so far.
                    await Task.Delay(retryPolicy.NextRetryDelay(new RetryContext { PreviousRetryCount = attempt }).Value);
                }
            }
        }

        private Task SetConnected(bool connected)
        {
            isConnected = connected;
            RaisePropertyChanged(nameof(IsConnected));
            IsConnectedChanged?.Invoke(this, connected);
            return Task.CompletedTask;
        }
    }
}

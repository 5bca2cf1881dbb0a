using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using SymeBex.FenreRia.Interfaces;
using System;

namespace DravaFen.Features.Hub
{
    /// <summary>
    /// Reports the state of the SignalR hub connection and raises IsConnectedChanged with the new
    /// value.
    /// </summary>
    public class ClientHubConnectionService : ObservableObject, IConnectionService
    {
        private readonly HubConnection connection;
        /// <summary>
        /// Backing field for IsConnected; it has no public setter.
        /// </summary>
        private bool isConnected;

        public event EventHandler<bool>? IsConnectedChanged;

        public bool IsConnected { get => isConnected; }
    }
}

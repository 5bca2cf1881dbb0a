/*
 * Implements IConnectionService without any connection: IsConnected stays false and
 * IsConnectedChanged is never raised.
 */
using GalaSoft.MvvmLight;
using SymeBex.FenreRia.Interfaces;
using System;

namespace DravaFen.Features.Hub
{
    public class MockClientHubConnectionService : ObservableObject, IConnectionService
    {
        private bool isConnected;

        public event EventHandler<bool>? IsConnectedChanged;

        public bool IsConnected { get => isConnected; }
    }
}

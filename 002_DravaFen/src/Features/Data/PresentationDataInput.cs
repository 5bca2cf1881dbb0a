using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Infrastructure.Communication;
using DravaFen.ViewModels;
using System;
using System.Reflection;
using System.Windows;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Sender/receiver built on a SignalR hub connection, a presentation input and a stream key.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class PresentationDataInput : ISenderReceiver<CommunicationData>
    {
        private readonly HubConnection clientHub;
        private readonly DataIOCollectionVM dataIOCollection;
        private readonly PresentationInputVM input;
        /// <summary>
        /// Unlike the hub and the input, the stream key is not readonly.
        /// </summary>
        private string streamKey;
        private EventHandler<string> dataReceived;

        public event EventHandler<string> DataReceived;
    }
}

/*
 * Presents the data that a SignalR hub relays for one presentation input's stream as a data input,
 * and sends data back under the same stream key. The key is the input's address and is refreshed
 * on each Connected event. The object adds itself to the data input collection when it is built.
 */
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Infrastructure.Communication;
using DravaFen.ViewModels;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace DravaFen.Features.Data
{
    [Obfuscation(Exclude = true)]
    public class PresentationDataInput : ISenderReceiver<CommunicationData>
    {
        private readonly HubConnection clientHub;
        private readonly DataIOCollectionVM dataIOCollection;
        private readonly PresentationInputVM input;
        private string streamKey;
        private EventHandler<string> dataReceived;

        public event EventHandler<string> DataReceived;

        /// <summary>
        /// Takes the data that the hub relays for the input's stream, and joins the data inputs.
        /// </summary>
        public PresentationDataInput(HubConnection clientHub, DataIOCollectionVM dataIOCollection, PresentationInputVM input)
        {
            this.clientHub = clientHub;
            this.dataIOCollection = dataIOCollection;
            this.input = input;
            streamKey = input.Address;
            // After a reconnect, both the filter for incoming data and SendAsync use the new
            // address.
            input.Connected += (s, e) => streamKey = input.Address;
            clientHub.On<string, string>("ReceiveData", (key, data) =>
            {
                // Every instance registers its own ReceiveData handler on the shared hub, so each
                // message reaches all of them, and only the one with the matching key raises it.
                if (key == streamKey)
                {
                    DataReceived?.Invoke(this, data);
                }
            });
            dataIOCollection.Add(this);
        }

        /// <summary>
        /// Sends the data over the hub with the input's stream.
        /// </summary>
        public Task SendAsync(CommunicationData data)
        {
            return clientHub.SendAsync("SendData", streamKey, data.Data);
        }
    }
}

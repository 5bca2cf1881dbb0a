/*
 * Listens to a SignalR hub for data sent under one presentation input's stream key, which is the
 * input's address refreshed on each Connected event. For every matching message it records the
 * data, on the dispatcher, as the latest for that key in Senders. It then raises DataReceived with
 * the same text.
 */
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Services;
using DravaFen.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DravaFen.Features.Data
{
    public class SignalRDataReceivingService : ObservableObject
    {
        private readonly HubConnection clientHub;
        private readonly DataRelayService dataOutputService;
        private readonly IDispatcher dispatcher;
        private readonly PresentationInputVM input;
        private string streamKey;

        public ObservableCollection<RelaySender> Senders { get; } = new();

        /// <summary>
        /// Takes the data that the hub relays for the input's stream, keeping each sender and its
        /// latest data, and raises it for the data inputs, whose lines go on to the data outputs.
        /// </summary>
        public SignalRDataReceivingService(HubConnection clientHub, DataRelayService dataOutputService, IDispatcher dispatcher, PresentationInputVM input)
        {
            this.clientHub = clientHub;
            this.dataOutputService = dataOutputService;
            this.dispatcher = dispatcher;
            this.input = input;
            streamKey = input.Address;
            input.Connected += (s, e) => streamKey = input.Address;
            clientHub.On<string, string>("ReceiveData", (key, data) =>
            {
                // Messages for other streams are dropped before anything is dispatched.
                if (key != streamKey)
                {
                    return;
                }
                dispatcher.Invoke(() =>
                {
                    // Senders are found by name, and only the current key passes the filter, so
                    // the collection gains one entry for each address the input has had.
                    RelaySender sender = Senders.FirstOrDefault(s => s.Name == key);
                    if (sender is null)
                    {
                        Senders.Add(sender = new RelaySender(key));
                    }
                    sender.LatestData = data;
                });
                // Raised outside the dispatcher call, on whatever thread the hub handler runs on.
                DataReceived?.Invoke(this, data);
            });
        }

        public event EventHandler<string> DataReceived;
    }
}

using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Services;
using DravaFen.ViewModels;
using System.Collections.ObjectModel;

namespace DravaFen.Features.Data
{
    public class SignalRDataReceivingService : ObservableObject
    {
        private readonly HubConnection clientHub;
        private readonly DataRelayService dataOutputService;
        private readonly IDispatcher dispatcher;
        private readonly PresentationInputVM input;
        private string streamKey;

        /// <summary>
        /// WPF bindings need changes to this collection on the UI thread, so route them through the
        /// dispatcher.
        /// </summary>
        public ObservableCollection<RelaySender> Senders { get; } = new();
    }
}

/*
 * Bundles the camera finder, dispatcher, input configuration, Rayfin detection, servers,
 * streamers, stream configurations and window grabber that client input and output code needs, and
 * runs actions on a dispatcher for callers. Apart from storing what the constructor is given,
 * ExecuteAs is its only behaviour: it uses the caller's dispatcher when one is passed and its own
 * otherwise.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Threading;
using SoldeNia.Core.Models;
using SoldeNia.WPF.Shared.Dispatch;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using DravaFen.Features.Cloud;
using DravaFen.Features.Edge;
using DravaFen.Features.Output;
using DravaFen.Features.Rayfin;

namespace DravaFen.Features.ClientIO
{
    public class ClientIOService
    {
        private readonly OnvifCameraFinder cameraFinder;
        /// <summary>
        /// The fallback for ExecuteAs when a caller passes a null dispatcher; DataLoggingVM passes
        /// the preview input dispatcher instead.
        /// </summary>
        private readonly IDispatcher dispatcher;
        private readonly InputConfigurationService inputConfigurationService;
        private readonly RayfinDetectionService rayfinDetectionService;
        private readonly IEnumerable<ServerId> servers;
        private readonly IEnumerable<ISoldeNiaStream> streamers;
        private readonly IStreamConfiguration[] streamingVMs;
        private readonly IWindowGrabber windowGrabber;

        /// <summary>
        /// Each dependency is stored as given, with no null checks, so a null dispatcher here makes
        /// ExecuteAs throw whenever it falls back to it.
        /// </summary>
        public ClientIOService(OnvifCameraFinder cameraFinder, IDispatcher dispatcher, InputConfigurationService inputConfigurationService, RayfinDetectionService rayfinDetectionService, IEnumerable<ServerId> servers, IEnumerable<ISoldeNiaStream> streamers, IStreamConfiguration[] streamingVMs, IWindowGrabber windowGrabber)
        {
            this.cameraFinder = cameraFinder;
            this.dispatcher = dispatcher;
            this.inputConfigurationService = inputConfigurationService;
            this.rayfinDetectionService = rayfinDetectionService;
            this.servers = servers;
            this.streamers = streamers;
            this.streamingVMs = streamingVMs;
            this.windowGrabber = windowGrabber;
        }

        /// <summary>
        /// Runs the action on the dispatcher given, or on the service's own.
        /// </summary>
        public void ExecuteAs(IDispatcher dispatcher, Action action)
        {
            (dispatcher ?? this.dispatcher).Invoke(action);
        }
    }
}

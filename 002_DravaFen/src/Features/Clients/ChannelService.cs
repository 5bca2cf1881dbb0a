/*
 * Holds the view models and services that a fixed number of channels use: capture, cloud, Ethernet
 * and live sources, channel names, network statistics, Rayfin services and streaming view models.
 * It also holds shared services such as the camera finder, dispatcher, presentation sources,
 * progress reporting and RTSP grabber. It does no work of its own. The constructor only stores
 * what it is given, so callers must build every array and service first.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Threading;
using SoldeNia.Core.Features.Client;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Shared.Dispatch;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using DravaFen.Features.Channels;
using DravaFen.Features.Rayfin;
using DravaFen.ViewModels;

namespace DravaFen.Features.Clients
{
    public class ChannelService
    {
        private readonly OnvifCameraFinder cameraFinder;
        private readonly CaptureSourceVM[] captureSources;
        private readonly ChannelNameVM[] channelNameVMs;
        private readonly PresentationInputVM[] cloudSources;
        private readonly IDispatcher dispatcher;
        private readonly MPLink[] ethernetSources;
        private readonly LiveSourceVM[] livesources;
        private readonly NetworkStatsService[] networkStatsServices;
        /// <summary>
        /// Stored as passed; nothing here compares it with the lengths of the per-channel arrays,
        /// so keeping them in step is up to the caller.
        /// </summary>
        private readonly int numberOfChannels;
        private readonly PresentationSourcesService presentationService;
        private readonly ProgressService progressService;
        private readonly RayfinService[] rayfinServices;
        private readonly IRTSPGrabber rtspGrabber;
        private readonly SoldeNiaMultiStreamingVM[] streamingVMs;
        /// <summary>
        /// The only field not marked readonly, though nothing here assigns it after the
        /// constructor.
        /// </summary>
        private IEnumerable<Presentation> presentations;

        /// <summary>
        /// Every argument is stored by reference without null checks; numberOfChannels comes first
        /// in the parameter list.
        /// </summary>
        public ChannelService(int numberOfChannels, OnvifCameraFinder cameraFinder, CaptureSourceVM[] captureSources, ChannelNameVM[] channelNameVMs, PresentationInputVM[] cloudSources, IDispatcher dispatcher, MPLink[] ethernetSources, LiveSourceVM[] livesources, NetworkStatsService[] networkStatsServices, PresentationSourcesService presentationService, ProgressService progressService, RayfinService[] rayfinServices, IRTSPGrabber rtspGrabber, SoldeNiaMultiStreamingVM[] streamingVMs, IEnumerable<Presentation> presentations)
        {
            this.numberOfChannels = numberOfChannels;
            this.cameraFinder = cameraFinder;
            this.captureSources = captureSources;
            this.channelNameVMs = channelNameVMs;
            this.cloudSources = cloudSources;
            this.dispatcher = dispatcher;
            this.ethernetSources = ethernetSources;
            this.livesources = livesources;
            this.networkStatsServices = networkStatsServices;
            this.presentationService = presentationService;
            this.progressService = progressService;
            this.rayfinServices = rayfinServices;
            this.rtspGrabber = rtspGrabber;
            this.streamingVMs = streamingVMs;
            this.presentations = presentations;
        }
    }
}

/*
 * Starts and stops one SRT inspector output per preview, all at the same time, each fed from its
 * preview's IMPlugins.
 */
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.API.Interfaces;
using DravaFen.Features.Channels;
using DravaFen.Features.Output;
using DravaFen.Services;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.Inspector
{
    public class InspectorStreamingService
    {
        private readonly ChannelNameVM[] channelNames;
        private readonly (PreviewVM vm, InspectorSRTOutput inspectorOutput)[] previews;

        public InspectorStreamingService((PreviewVM vm, InspectorSRTOutput inspectorOutput)[] previews, ChannelNameVM[] channelNames)
        {
            this.previews = previews;
            this.channelNames = channelNames;
        }

        /// <summary>
        /// Streams each preview through its own output.
        /// </summary>
        public Task StartAsync()
        {
            // Task.WhenAll runs every start together and completes once all have finished. If any
            // start fails the returned task faults, while the others still run to the end; with no
            // previews it completes at once.
            return Task.WhenAll(previews.Select(p => p.inspectorOutput.StartAsync(p.vm.IMPlugins)));
        }

        public Task StopAsync()
        {
            return Task.WhenAll(previews.Select(p => p.inspectorOutput.StopAsync()));
        }
    }
}

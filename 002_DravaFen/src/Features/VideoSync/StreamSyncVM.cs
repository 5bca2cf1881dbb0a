/*
 * Starts previews and their streamers together. StartAsync starts every preview whose IsStarted is
 * not true. It then pairs streamers with previews by position and returns one task that completes
 * when all streamer starts have finished.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using System.Collections.Generic;

namespace DravaFen.Features.VideoSync
{
    public class StreamSyncVM
    {
        private readonly IEnumerable<SoldeNiaPreview> previews;
        private readonly IEnumerable<ISoldeNiaStream> streamers;
        private RelayCommand? startCmd = null;

        public StreamSyncVM(IEnumerable<SoldeNiaPreview> previews, IEnumerable<ISoldeNiaStream> streamers)
        {
            this.previews = previews;
            this.streamers = streamers;
            startCmd = new RelayCommand(async () => await StartAsync());
        }

        public RelayCommand StartCmd => startCmd;

        /// <summary>
        /// Starts the previews that are not running, then each streamer on its preview, all at once.
        /// </summary>
        public Task StartAsync()
        {
            foreach (SoldeNiaPreview preview in previews.Where(preview => preview.IsStarted != true))
            {
                preview.Start();
            }
            // Zip pairs by position and stops at the shorter sequence. With three previews and two
            // streamers, two streams start and the third preview runs without one.
            return Task.WhenAll(streamers.Zip(previews, (streamer, preview) => streamer.StartAsync(preview)));
        }
    }
}

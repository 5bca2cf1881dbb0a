/*
 * Publishes one channel's preview on the network as an NDI source through a renderer, with
 * commands to start and stop it.
 */
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Edge
{
    public partial class NDIOutputVM
    {
        private readonly int channel;
        private readonly MRendererClass output;
        private readonly SoldeNiaPreview preview;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        public NDIOutputVM(SoldeNiaPreview preview, int channel)
        {
            this.preview = preview;
            this.channel = channel;
            // One renderer per view model, made here and reused for every start.
            output = new MRendererClass();
        }

        /// <summary>
        /// Offers the channel's preview on the network as an NDI source named after the channel.
        /// </summary>
        private Task StartAsync() => Task.Run(() =>
        {
            // The source is named after the channel number, so channel 2 shows as DravaFen Channel
            // 2.
            output.DeviceSet("renderer", "NDI Renderer", $"DravaFen Channel {channel}");
            output.ObjectStart(preview);
        });

        /// <summary>
        /// Both start and stop run on the thread pool, and the commands don't wait for them.
        /// </summary>
        private Task StopAsync() => Task.Run(output.ObjectClose);

        public RelayCommand StartCmd
        {
            get
            {
                return startCmd ??= new RelayCommand(() => StartAsync());
            }
        }

        public RelayCommand StopCmd
        {
            get
            {
                return stopCmd ??= new RelayCommand(() => StopAsync());
            }
        }
    }
}

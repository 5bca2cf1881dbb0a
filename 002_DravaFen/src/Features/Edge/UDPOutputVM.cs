/*
 * Sends one channel's preview out over UDP through a writer plugin on the preview. Start and Stop
 * each stop the preview, change the writer's URI and start the preview again. The commands add a
 * guard and a message box.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Edge
{
    public class UDPOutputVM : ObservableObject
    {
        private readonly SoldeNiaPreview preview;
        private readonly MWriterClass writer;
        private string address;
        private string parameters;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        /// <summary>
        /// The writer sends what the preview shows; it is restarted with the preview.
        /// </summary>
        public UDPOutputVM(SoldeNiaPreview preview)
        {
            this.preview = preview;
            writer = new MWriterClass();
            // The writer is attached once, here, and stays attached; starting and stopping only
            // change its URI.
            preview.PluginsAdd(writer, 0);
        }

        public RelayCommand StartCmd
        {
            get
            {
                return startCmd ??= new RelayCommand(() =>
                {
                    // A blank address or port does nothing and shows no message.
                    if (string.IsNullOrWhiteSpace(address) || string.IsNullOrWhiteSpace(parameters)) return;
                    Start();
                    MessageBox.Show($"Started UDP Output to {address}:{parameters}", @"Northwind LIVE.Remote",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                });
            }
        }

        public RelayCommand StopCmd
        {
            get
            {
                return stopCmd ??= new RelayCommand(() =>
                {
                    Stop();
                    MessageBox.Show("Stopped UDP Output", @"Northwind LIVE.Remote", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                });
            }
        }

        internal void Start()
        {
            // The writer's URI is changed only while the preview is stopped, and takes effect when
            // the preview starts again.
            preview.Stop();
            // Address and Parameters become the host and port of a udp URI, followed by the fixed
            // options overrun_nonfatal=1 and fifo_size=50000000.
            writer.URI = $@"udp://{address}:{parameters}?overrun_nonfatal=1&fifo_size=50000000";
            preview.Start();
        }

        /// <summary>
        /// The writer's URI is cleared before the preview restarts, so nothing is sent.
        /// </summary>
        internal void Stop()
        {
            preview.Stop();
            writer.URI = string.Empty;
            preview.Start();
        }

        public string Address { get => address; set => Set(ref address, value); }

        /// <summary>
        /// The port, with any options after it.
        /// </summary>
        public string Parameters { get => parameters; set => Set(ref parameters, value); }
    }
}

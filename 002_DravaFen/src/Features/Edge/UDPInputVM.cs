using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Edge
{
    public class UDPInputVM : ObservableObject
    {
        private readonly MPLink link;
        private readonly SoldeNiaPreview preview;
        private string address;
        private string parameters;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        /// <summary>
        /// The preview shows the link, which plays what arrives at the address and port.
        /// </summary>
        public UDPInputVM(MPLink link, SoldeNiaPreview preview)
        {
            this.link = link;
            this.preview = preview;
        }

        /// <summary>
        /// The port, with any options after it.
        /// </summary>
        public string Parameters { get => parameters; set => Set(ref parameters, value); }

        public string Address { get => address; set => Set(ref address, value); }

        public RelayCommand StopCmd
        {
            get
            {
                // The link is stopped before the preview restarts, so nothing plays.
                return stopCmd ??= new RelayCommand(() =>
                {
                    preview.Stop();
                    _ = link.StopAsync();
                    preview.Start();
                });
            }
        }

        public RelayCommand StartCmd
        {
            get
            {
                return startCmd ??= new RelayCommand(() =>
                {
                    // Both fields must be non-blank; otherwise nothing happens and the preview
                    // keeps running.
                    if (string.IsNullOrWhiteSpace(address) || string.IsNullOrWhiteSpace(parameters)) return;
                    preview.Stop();
                    _ = link.StartAsync($@"udp://{address}:{parameters}?overrun_nonfatal=1&fifo_size=50000000");
                    preview.Start();
                });
            }
        }
    }
}

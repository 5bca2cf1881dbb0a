using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Edge
{
    public class UDPInputVM : ObservableObject
    {
        private readonly MFileClass file;
        private readonly SoldeNiaPreview preview;
        private string address;
        private string parameters;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        public string Parameters => parameters;

        public string Address => address;

        public RelayCommand StopCmd
        {
            get
            {
                // Stop only restarts the preview; file.URI keeps the last UDP address.
                return stopCmd ??= new RelayCommand(() =>
                {
                    preview.Stop();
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
                    file.URI = $@"udp://{address}:{parameters}?overrun_nonfatal=1&fifo_size=50000000";
                    preview.Start();
                });
            }
        }
    }
}

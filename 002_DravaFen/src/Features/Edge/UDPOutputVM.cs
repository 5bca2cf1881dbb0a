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

        public RelayCommand StartCmd
        {
            get
            {
                return startCmd ??= new RelayCommand(() =>
                {
                    // With a blank address or parameters the command returns silently and the
                    // writer URI is unchanged.
                    if (string.IsNullOrWhiteSpace(address) || string.IsNullOrWhiteSpace(parameters)) return;
                    preview.Stop();
                    writer.URI = $@"udp://{address}:{parameters}?overrun_nonfatal=1&fifo_size=50000000";
                    preview.Start();
                    // The dialog blocks until it is dismissed, and it appears only after the
                    // preview has restarted with the new URI.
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
                    // Stopping leaves writer.URI as it was and only restarts the preview.
                    preview.Stop();
                    preview.Start();
                    MessageBox.Show("Stopped UDP Output", @"Northwind LIVE.Remote", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                });
            }
        }

        public string Address => address;

        public string Parameters => parameters;
    }
}

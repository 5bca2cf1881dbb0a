/*
 * Plays an NDI source from the network into a live input and shows it in a preview. RefreshCmd
 * lists the sources the live input reports, and StartCmd switches the input to the chosen source.
 * StopCmd stops the preview and closes the input.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Edge
{
    public partial class NDIInputVM : ObservableObject
    {
        private readonly MLiveClass input;
        private readonly SoldeNiaPreview preview;
        private RelayCommand refreshCmd;
        private string selectedSource;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        /// <summary>
        /// The preview shows the live input, which receives the NDI source chosen.
        /// </summary>
        public NDIInputVM(MLiveClass input, SoldeNiaPreview preview)
        {
            this.input = input;
            this.preview = preview;
            Sources = new ObservableCollection<string>();
        }

        public RelayCommand StopCmd
        {
            get
            {
                return stopCmd ??= new RelayCommand(() => StopAsync());
            }
        }

        public RelayCommand RefreshCmd
        {
            get
            {
                return refreshCmd ??= new RelayCommand(() =>
                {
                    Sources.Clear();
                    // The list is cleared first, so sources that have gone away disappear; the
                    // cast assumes GetNDISources returns a string array.
                    foreach (var source in (string[])input.GetNDISources()) Sources.Add(source);
                });
            }
        }

        public ObservableCollection<string> Sources { get; }

        public RelayCommand StartCmd
        {
            get
            {
                // The task is not awaited, so the command returns at once.
                return startCmd ??= new RelayCommand(() => StartAsync());
            }
        }

        public string SelectedSource { get => selectedSource; set => Set(ref selectedSource, value); }

        private async Task StartAsync()
        {
            if (string.IsNullOrEmpty(selectedSource)) return;
            // The preview is stopped before the device changes and started again on the input
            // after ObjectStart; with no source chosen, nothing happens.
            await preview.StopAsync();
            input.DeviceSet("video", "NDI Receiver", selectedSource);
            input.ObjectStart(null);
            await preview.StartAsync(input);
        }

        private async Task StopAsync()
        {
            await preview.StopAsync();
            input.ObjectClose();
        }
    }
}

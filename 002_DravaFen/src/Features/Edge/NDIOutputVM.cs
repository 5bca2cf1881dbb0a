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

        public RelayCommand StartCmd
        {
            get
            {
                // The command does not wait for StartAsync; its task is discarded.
                return startCmd ??= new RelayCommand(() => StartAsync());
            }
        }

        public RelayCommand StopCmd
        {
            get
            {
                // The StopAsync task is likewise discarded and not awaited.
                return stopCmd ??= new RelayCommand(() => StopAsync());
            }
        }

        private Task StartAsync()
        {
            throw new NotImplementedException("gap: issue 16");
        }

        private Task StopAsync()
        {
            throw new NotImplementedException("gap: issue 16");
        }
    }
}

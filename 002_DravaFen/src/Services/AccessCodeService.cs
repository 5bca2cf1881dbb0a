using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Recording;
using DravaFen.Models;
using DravaFen.ViewModels;
using SymeBex.FenreRia.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DravaFen.Services
{
    public partial class AccessCodeService : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// Input starts are marshalled through the dispatcher because they touch bound UI state.
        /// </summary>
        private readonly IDispatcher dispatcher;
        private readonly IEnumerable<InputMonitorService> inputMonitorServices;
        private readonly IEnumerable<PresentationInputVM> inputs;
        private readonly TransitionerService transitioner;
        private readonly IEnumerable<PriorityVideo> videos;
        private bool isDialogOpen = false;
        private RelayCommand? startInputsCmd;
        public bool IsDialogOpen { get => isDialogOpen; }
        /// <summary>
        /// One entry per presentation, each holding the access code typed for it.
        /// </summary>
        public ObservableCollection<PresentationAccessCodeEntry> Presentations { get; }
        public RelayCommand StartInputsCmd { get; }

        /// <summary>
        /// Command handler that only forwards to StartInputs, so the command and any direct caller
        /// share one path.
        /// </summary>
        private void ExecuteStartInputs()
        {
            StartInputs();
        }

        private void StartInputs()
        {
            throw new NotImplementedException("gap: issue 12");
        }
    }
}

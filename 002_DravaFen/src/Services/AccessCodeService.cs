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
using System.Linq;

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
        /// Takes the presentation inputs and the dispatcher from the container.
        /// </summary>
        public AccessCodeService()
            : this(SimpleIoc.Default.GetService<IEnumerable<PresentationInputVM>>() ?? Array.Empty<PresentationInputVM>(), SimpleIoc.Default.GetService<IDispatcher>())
        {
        }

        /// <summary>
        /// Asks at once for the codes the inputs need, and again whenever an input's presentation or
        /// the validity of its code changes.
        /// </summary>
        public AccessCodeService(IEnumerable<PresentationInputVM> inputs, IDispatcher dispatcher)
        {
            this.inputs = inputs;
            this.dispatcher = dispatcher;
            Presentations = new ObservableCollection<PresentationAccessCodeEntry>();
            StartInputsCmd = new RelayCommand(ExecuteStartInputs);
            foreach (var input in inputs)
            {
                input.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName is nameof(PresentationInputVM.SelectedPresentation) or nameof(PresentationInputVM.IsValidAccessCode)) RequestAccessCodes();
                };
            }
            RequestAccessCodes();
        }

        /// <summary>
        /// Lists, once each, the presentations of the inputs that have no valid code, and opens the
        /// dialog when there are any. Servers number their presentations each on its own, so a
        /// presentation is told by its server and Id.
        /// </summary>
        public void RequestAccessCodes()
        {
            Presentations.Clear();
            foreach (var presentation in inputs.Where(i => !i.IgnoreAccessCode && !i.IsValidAccessCode)
                         .Select(i => i.SelectedPresentation).Where(p => p?.Presentation is not null).DistinctBy(p => (p.Server, p.Presentation.Id)))
            {
                Presentations.Add(new PresentationAccessCodeEntry { Server = presentation.Server, Presentation = presentation.Presentation });
            }
            Set(ref isDialogOpen, Presentations.Count > 0, nameof(IsDialogOpen));
        }

        /// <summary>
        /// Command handler that only forwards to StartInputs, so the command and any direct caller
        /// share one path.
        /// </summary>
        private void ExecuteStartInputs()
        {
            StartInputs();
        }

        /// <summary>
        /// Gives each input the code entered for its presentation and starts it; an input whose
        /// code is wrong refuses to start.
        /// </summary>
        private void StartInputs()
        {
            foreach (var entry in Presentations.ToArray())
            {
                foreach (var input in inputs.Where(i => i.SelectedPresentation?.Server == entry.Server && i.SelectedPresentation.Presentation?.Id == entry.Presentation.Id))
                {
                    void Start()
                    {
                        input.AccessCode = entry.AccessCode;
                        input.StartCmd.Execute(null);
                    }
                    if (dispatcher is null) Start(); else dispatcher.Invoke(Start);
                }
            }
            Set(ref isDialogOpen, false, nameof(IsDialogOpen));
        }
    }
}

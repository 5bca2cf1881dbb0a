/*
 * Provides one command that toggles the project header on a set of overlay view models as a group.
 */
using CommunityToolkit.Mvvm.Input;
using MLCHARGENLib;
using SymeBex.Overlay.ViewModels;
using System.Windows.Input;

namespace DravaFen.Features.Overlays
{
    public class ProjectHeaderOverlayService : SoldeNia.WPF.Infrastructure.Overlays.IProjectHeaderOverlayService
    {
        private readonly SymeBex.Overlay.ViewModels.SoldeNiaOverlayVM[] overlayVMs;
        private CommunityToolkit.Mvvm.Input.RelayCommand toggleProjectHeaderOverlayCommand;

        /// <summary>
        /// The command shows the header on every preview unless one shows it already; then it
        /// hides it on all.
        /// </summary>
        public ProjectHeaderOverlayService(SymeBex.Overlay.ViewModels.SoldeNiaOverlayVM[] overlayVMs)
        {
            this.overlayVMs = overlayVMs;
            ToggleProjectHeaderOverlayCommand = toggleProjectHeaderOverlayCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(() =>
            {
                // If any view model shows the header, the press hides it on all of them. For
                // example, with three previews where one shows it, a press hides all three, and
                // the next press shows all three.
                bool show = !overlayVMs.Any(vm => vm.IsProjectHeaderShown);
                foreach (var overlayVM in overlayVMs)
                {
                    overlayVM.IsProjectHeaderShown = show;
                }
            });
        }

        public System.Windows.Input.ICommand ToggleProjectHeaderOverlayCommand { get; }
    }
}

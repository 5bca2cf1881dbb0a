using CommunityToolkit.Mvvm.Input;
using MLCHARGENLib;
using SymeBex.Overlay.ViewModels;
using System.Windows.Input;

namespace DravaFen.Features.Overlays
{
    /// <summary>
    /// Shows or hides the project header overlay on every overlay view model in the array.
    /// </summary>
    public class ProjectHeaderOverlayService : SoldeNia.WPF.Infrastructure.Overlays.IProjectHeaderOverlayService
    {
        private readonly SymeBex.Overlay.ViewModels.SoldeNiaOverlayVM[] overlayVMs;
        /// <summary>
        /// Kept as the concrete type so its can-execute state can be refreshed.
        /// </summary>
        private CommunityToolkit.Mvvm.Input.RelayCommand toggleProjectHeaderOverlayCommand;

        public System.Windows.Input.ICommand ToggleProjectHeaderOverlayCommand { get; }
    }
}

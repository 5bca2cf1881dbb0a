/*
 * Exposes one WPF command, ToggleProjectHeaderOverlayCommand, for views to bind to.
 */
using System.Windows.Input;

namespace SoldeNia.WPF.Infrastructure.Overlays;

public interface IProjectHeaderOverlayService
{
    ICommand ToggleProjectHeaderOverlayCommand { get; }
}

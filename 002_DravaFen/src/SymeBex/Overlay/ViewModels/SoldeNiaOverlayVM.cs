namespace SymeBex.Overlay.ViewModels;

public class SoldeNiaOverlayVM
{
}

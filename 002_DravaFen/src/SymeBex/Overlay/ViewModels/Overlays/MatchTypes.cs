namespace SymeBex.Overlay.ViewModels.Overlays;

public enum MatchTypes
{
}

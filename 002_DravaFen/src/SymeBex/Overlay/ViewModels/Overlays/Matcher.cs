namespace SymeBex.Overlay.ViewModels.Overlays;

public class Matcher
{
}

using GalaSoft.MvvmLight;

namespace SoldeNia.Core.Desktop.Services;

/// <summary>
/// Switches a display between its overlays: one named overlay with its message shows at a time,
/// or none.
/// </summary>
public class TransitionerService : ObservableObject
{
    private string message;
    private string overlayName;

    public string OverlayName { get => overlayName; private set => Set(ref overlayName, value); }

    public string Message { get => message; private set => Set(ref message, value); }

    public bool IsOverlayVisible => OverlayName != null;

    public void ShowOverlay(string overlayName, string message)
    {
        Message = message;
        OverlayName = overlayName;
        RaisePropertyChanged(nameof(IsOverlayVisible));
    }

    public void HideOverlay()
    {
        OverlayName = null;
        Message = null;
        RaisePropertyChanged(nameof(IsOverlayVisible));
    }
}

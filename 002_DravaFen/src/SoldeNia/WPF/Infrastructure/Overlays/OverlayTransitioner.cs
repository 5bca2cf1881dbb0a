using SoldeNia.Core.Desktop.Services;

namespace SoldeNia.WPF.Infrastructure.Overlays;

/// <summary>
/// One showing of a message on a named overlay: in, held for the display time, out.
/// </summary>
public class OverlayTransitioner
{
    public static readonly TimeSpan DisplayTime = TimeSpan.FromSeconds(5);
    private readonly string message;
    private readonly string overlayName;
    private readonly TransitionerService transitioner;

    public OverlayTransitioner(string message, string overlayName, TransitionerService transitioner)
    {
        this.message = message;
        this.overlayName = overlayName;
        this.transitioner = transitioner;
    }

    /// <summary>
    /// A later showing that replaced this one is left on.
    /// </summary>
    public async Task TransitionTask()
    {
        transitioner.ShowOverlay(overlayName, message);
        await Task.Delay(DisplayTime);
        if (transitioner.OverlayName == overlayName && transitioner.Message == message)
        {
            transitioner.HideOverlay();
        }
    }
}

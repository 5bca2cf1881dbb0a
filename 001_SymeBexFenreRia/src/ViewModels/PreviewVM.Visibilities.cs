namespace SymeBex.FenreRia.ViewModels;

public partial class PreviewVM
{
    private bool showEnhancementButtons;
    private bool showFullscreen;

    /// <summary>
    /// Whether the view offers the enhancement buttons (its Video.ShowEnhancementButtons).
    /// </summary>
    public bool ShowEnhancementButtons
    {
        get
        {
            return this.showEnhancementButtons;
        }

        set
        {
            this.Set<bool>("ShowEnhancementButtons", ref this.showEnhancementButtons, value);
        }
    }

    /// <summary>
    /// Whether the view offers the full-screen button (its Video.ShowFullscreen).
    /// </summary>
    public bool ShowFullscreen
    {
        get
        {
            return this.showFullscreen;
        }

        set
        {
            this.Set<bool>("ShowFullscreen", ref this.showFullscreen, value);
        }
    }

    /// <summary>
    /// An input is showing, so its picture can be enhanced and shown full screen.
    /// </summary>
    private void ShowCurrentInputVisibilities()
    {
        this.ShowEnhancementButtons = true;
        this.ShowFullscreen = true;
    }

    /// <summary>
    /// Nothing is showing, so there is nothing to enhance or show full screen.
    /// </summary>
    private void ShowDefaultVisibilities()
    {
        this.ShowEnhancementButtons = false;
        this.ShowFullscreen = false;
    }
}

using GalaSoft.MvvmLight;

namespace SymeBex.Overlay.ViewModels;

/// <summary>
/// An on-screen display overlay: a text that shows on the channels' previews while it is visible.
/// </summary>
public abstract class OverlayVM : ObservableObject
{
    private bool isEnabled;
    private bool isVisible;
    private CancellationTokenSource showing;
    private string text;

    public bool IsEnabled { get => isEnabled; set => Set(ref isEnabled, value); }

    public bool IsVisible { get => isVisible; protected set => Set(ref isVisible, value); }

    public string Text { get => text; protected set => Set(ref text, value); }

    public void HideOverlay()
    {
        showing?.Cancel();
        IsVisible = false;
    }

    /// <summary>
    /// Shows the overlay for the time, then hides it and runs hidden; showing it again meanwhile
    /// starts the time over.
    /// </summary>
    protected async void ShowFor(TimeSpan time, Action hidden)
    {
        showing?.Cancel();
        var current = showing = new CancellationTokenSource();
        IsVisible = true;
        try
        {
            await Task.Delay(time, current.Token);
        }
        catch (OperationCanceledException)
        {
            return;
        }
        IsVisible = false;
        hidden?.Invoke();
    }
}

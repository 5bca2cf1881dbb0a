namespace SymeBex.Overlay.ViewModels;

/// <summary>
/// The position that the data gives.
/// </summary>
public class CoordinatesOverlayVM : OverlayVM
{
    public Coordinates Coordinates { get; set; }

    public Task RenderBackgroundAsync()
    {
        Text = Coordinates?.ToString();
        IsVisible = IsEnabled;
        return Task.CompletedTask;
    }
}

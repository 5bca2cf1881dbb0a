using System.IO;

namespace SymeBex.Overlay.ViewModels;

/// <summary>
/// The video of the inspection that the data names.
/// </summary>
public class InspectorOverlayVM : OverlayVM
{
    public string VideoPath { get; set; }

    public Task RenderBackgroundAsync()
    {
        Text = Path.GetFileName(VideoPath);
        IsVisible = IsEnabled;
        return Task.CompletedTask;
    }
}

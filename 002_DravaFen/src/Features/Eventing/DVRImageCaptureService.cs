using DravaFen.Features.Grid;
using SoldeNia.WPF.Features.Eventing.Services;

namespace DravaFen.Features.Eventing;

/// <summary>
/// Implements IImageCaptureService on top of a multi-channel framegrabber view model.
/// </summary>
internal class DVRImageCaptureService : IImageCaptureService
{
    private readonly MultiChannelFramegrabberVM framegrabberVM;

    public DVRImageCaptureService(MultiChannelFramegrabberVM framegrabberVM)
    {
        this.framegrabberVM = framegrabberVM;
    }

    /// <summary>
    /// A still of every channel, as the grid's frame grab button takes them.
    /// </summary>
    public void CaptureImages()
    {
        framegrabberVM.TakeFramegrabsCmd.Execute(null);
    }
}

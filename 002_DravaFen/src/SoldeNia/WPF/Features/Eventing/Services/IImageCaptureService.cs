namespace SoldeNia.WPF.Features.Eventing.Services;

/// <summary>
/// Takes the stills that go with an event.
/// </summary>
public interface IImageCaptureService
{
    void CaptureImages();
}

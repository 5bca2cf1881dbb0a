namespace SoldeNia.WPF.Features.Eventing.Services;

public interface IImageCaptureService
{
}

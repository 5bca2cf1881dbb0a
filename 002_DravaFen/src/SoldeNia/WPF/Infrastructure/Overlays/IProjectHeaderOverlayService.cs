namespace SoldeNia.WPF.Infrastructure.Overlays;

public interface IProjectHeaderOverlayService
{
}

namespace SoldeNia.WPF.Infrastructure.Communication;

public interface IZeroConfDetector
{
}

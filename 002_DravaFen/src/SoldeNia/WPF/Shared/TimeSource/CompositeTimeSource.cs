namespace SoldeNia.WPF.Shared.TimeSource;

public class CompositeTimeSource
{
}

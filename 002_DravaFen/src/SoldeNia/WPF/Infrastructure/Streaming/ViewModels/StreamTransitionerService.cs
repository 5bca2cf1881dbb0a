namespace SoldeNia.WPF.Infrastructure.Streaming.ViewModels;

/// <summary>
/// The transitions between streams that the locator offers its views.
/// </summary>
public class StreamTransitionerService
{
}

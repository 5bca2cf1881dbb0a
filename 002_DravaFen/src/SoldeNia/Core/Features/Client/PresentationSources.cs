namespace SoldeNia.Core.Features.Client;

public class PresentationSources
{
}

namespace SoldeNia.Core.Features.Hub;

public class HubService
{
}

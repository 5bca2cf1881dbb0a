using DravaFen.Features.DataRouting;
using SoldeNia.Core.Features.Hub;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// The data that the management server routes to this client over the client hub, as the "Data
/// Routing" data input.
/// </summary>
public class DataRoutingService
{
    public DataRoutingService(HubService hub)
    {
        Receiver = new SignalRReceivingService(hub.CurrentHubMethods, 0);
    }

    public SignalRReceivingService Receiver { get; }
}

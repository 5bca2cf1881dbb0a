using Microsoft.AspNetCore.SignalR.Client;

namespace SoldeNia.Core.Features.Hub;

public class HubService
{
    public HubService(HubConnection? connection)
    {
        CurrentHubMethods = connection;
    }

    /// <summary>
    /// The client hub connection that hub methods are called on; null without one.
    /// </summary>
    public HubConnection? CurrentHubMethods { get; }
}

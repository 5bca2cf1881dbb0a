using Microsoft.AspNetCore.SignalR.Client;
using DravaFen.ViewModels;

namespace DravaFen.Features.CloudDVR;

/// <summary>
/// Keeps its hub connection, hub service and streaming view model fixed for its whole lifetime.
/// </summary>
public class CloudDVRService
{
    private readonly HubConnection hub;
    private readonly SoldeNia.Core.Features.Hub.HubService hubService;
    private readonly SoldeNiaMultiStreamingVM streamingVM;
}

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

    /// <summary>
    /// The cloud DVR starts and stops the channel's stream over the hub; it starts it only while the licence
    /// activates the channel (isActive).
    /// </summary>
    public CloudDVRService(HubConnection hub, SoldeNia.Core.Features.Hub.HubService hubService, SoldeNiaMultiStreamingVM streamingVM, Func<bool> isActive)
    {
        this.hub = hub;
        this.hubService = hubService;
        this.streamingVM = streamingVM;
        hub.On("StartStreaming", () => { if (isActive()) streamingVM.StartCmd.Execute(null); });
        hub.On("StopStreaming", () => streamingVM.StopCmd.Execute(null));
    }
}

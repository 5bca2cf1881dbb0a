/*
 * Holds the hub connection with the presentation input and multi-streaming view models it was
 * built with, and hands the connection out through HubConnection.
 */
using Microsoft.AspNetCore.SignalR.Client;
using DravaFen.ViewModels;

namespace DravaFen.Features.DataRouting;

public class HubConnectionService
{
    private readonly HubConnection hub;
    private readonly PresentationInputVM input;
    private readonly SoldeNiaMultiStreamingVM output;

    public HubConnectionService(HubConnection hub, PresentationInputVM input, SoldeNiaMultiStreamingVM output)
    {
        this.hub = hub;
        this.input = input;
        this.output = output;
    }

    public HubConnection HubConnection => hub;
}

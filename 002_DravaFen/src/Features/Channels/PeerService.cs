using Microsoft.AspNetCore.SignalR.Client;
using System.Windows;

namespace DravaFen.Features.Channels;
/// <summary>
/// The SignalR HubConnection is readonly, so it is assigned only during construction.
/// </summary>
public class PeerService
{
    private readonly HubConnection hubConnection;
}

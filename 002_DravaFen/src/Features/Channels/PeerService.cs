using Microsoft.AspNetCore.SignalR.Client;
using SymeBex.Extras;
using System.Windows;

namespace DravaFen.Features.Channels;
/// <summary>
/// The SignalR HubConnection is readonly, so it is assigned only during construction.
/// </summary>
public class PeerService
{
    private const string PeerKey = "peer";
    private readonly HubConnection hubConnection;

    /// <summary>
    /// Keeps the channel names that each peer on the hub announces.
    /// </summary>
    public PeerService(HubConnection hubConnection)
    {
        this.hubConnection = hubConnection;
        hubConnection.On<string, string>("ReceiveData", (key, data) =>
        {
            if (key == PeerKey && data.Split('\n') is [var name, .. var channelNames])
            {
                Peers[name] = channelNames;
            }
        });
    }

    /// <summary>
    /// Each peer's channel names, by the peer's name.
    /// </summary>
    public ObservableDictionary<string, string[]> Peers { get; } = new();

    /// <summary>
    /// Tells the other peers this client's name and its channel names.
    /// </summary>
    public Task AnnounceAsync(string name, IEnumerable<string> channelNames)
    {
        return hubConnection.SendAsync("SendData", PeerKey, string.Join('\n', channelNames.Prepend(name)));
    }
}

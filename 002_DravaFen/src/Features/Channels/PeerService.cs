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
    private string announcedName;
    private IEnumerable<string> announcedChannelNames;

    /// <summary>
    /// Keeps the channel names that each peer on the hub announces, and answers a peer it didn't know
    /// with its own, so that a peer that connects later learns the earlier ones.
    /// </summary>
    public PeerService(HubConnection hubConnection)
    {
        this.hubConnection = hubConnection;
        hubConnection.On<string, string>("ReceiveData", (key, data) =>
        {
            if (key == PeerKey && data.Split('\n') is [var name, .. var channelNames])
            {
                bool isNew = !Peers.TryGetValue(name, out _);
                Peers[name] = channelNames;
                if (isNew && announcedName is not null)
                {
                    _ = AnnounceAsync(announcedName, announcedChannelNames);
                }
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
        announcedName = name;
        announcedChannelNames = channelNames;
        return hubConnection.SendAsync("SendData", PeerKey, string.Join('\n', channelNames.Prepend(name)));
    }
}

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
    private const string AnswerKey = "peer answer";
    private readonly HubConnection hubConnection;
    private string announcedName;
    private IEnumerable<string> announcedChannelNames;

    /// <summary>
    /// Keeps the channel names that each peer on the hub announces or answers with, and answers each
    /// announcement, even under a known name, with its own, so that a peer that connects later learns
    /// the earlier ones; an answer is not answered.
    /// </summary>
    public PeerService(HubConnection hubConnection)
    {
        this.hubConnection = hubConnection;
        hubConnection.On<string, string>("ReceiveData", (key, data) =>
        {
            if (key is PeerKey or AnswerKey && data.Split('\n') is [var name, .. var channelNames])
            {
                Peers[name] = channelNames;
                if (key == PeerKey && announcedName is not null)
                {
                    _ = SendAsync(AnswerKey);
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
        return SendAsync(PeerKey);
    }

    private Task SendAsync(string key) => hubConnection.SendAsync("SendData", key, string.Join('\n', announcedChannelNames.Prepend(announcedName)));
}

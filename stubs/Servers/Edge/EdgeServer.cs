// Stand-in for the Edge server, which can't be had here: a SignalR hub at /edge. Each computer joins
// under its name and publishes its output channels; the hub keeps what each one publishes while it is
// connected, lists the sources and their channels, tells every client when they change, and passes data
// lines on to the other clients. It relays no video.

using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;

namespace Stubs.Servers.Edge;

public sealed class EdgeServer : IDisposable
{
    private readonly WebApplication app;

    /// <summary>Listens on 127.0.0.1, on a free port unless one is given.</summary>
    public EdgeServer(int port = 0)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        builder.Services.AddSignalR();
        builder.Services.AddSingleton<EdgeSources>();
        app = builder.Build();
        app.MapHub<EdgeHub>("/edge");
        app.StartAsync().GetAwaiter().GetResult();
        Address = new Uri(app.Urls.First()).Authority;
    }

    /// <summary>"host:port", as the program's Edge server setting takes it.</summary>
    public string Address { get; }

    public void Dispose() => app.DisposeAsync().AsTask().GetAwaiter().GetResult();
}

public class EdgeSources
{
    public ConcurrentDictionary<string, (string ComputerName, ConcurrentDictionary<int, JsonElement> Channels)> Joined { get; } = new();
}

public class EdgeHub(EdgeSources sources) : Hub
{
    public Task Join(string computerName)
    {
        sources.Joined[Context.ConnectionId] = (computerName, new());
        return Changed();
    }

    public Task Publish(JsonElement channel)
    {
        sources.Joined[Context.ConnectionId].Channels[channel.GetProperty("index").GetInt32()] = channel.Clone();
        return Changed();
    }

    public object[] GetSources() =>
        sources.Joined.Select(s => new { identity = new { connectionId = s.Key, computerName = s.Value.ComputerName } }).ToArray();

    public JsonElement[] GetChannels(string connectionId) =>
        sources.Joined.TryGetValue(connectionId, out var source) ? source.Channels.OrderBy(c => c.Key).Select(c => c.Value).ToArray() : [];

    public Task SendData(string data) => Clients.Others.SendAsync("Data", Context.ConnectionId, data);

    public override Task OnDisconnectedAsync(Exception exception)
    {
        sources.Joined.TryRemove(Context.ConnectionId, out _);
        return Changed();
    }

    private Task Changed() => Clients.All.SendAsync("SourcesChanged");
}

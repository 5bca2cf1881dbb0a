// Stand-in for the Edge server, which can't be had here: a SignalR hub at /edge. Each computer joins
// under its name and publishes its output channels; the hub keeps what each one publishes while it is
// connected, lists the sources and their channels, tells every client when they change, and passes data
// lines on to the other clients. Over HTTP it lists the sources as presentations and keeps the clients
// that register. It relays no video.

using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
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
        // The presentations the program lists: each source with the channels it published. A client
        // that registers is kept and answered back.
        app.MapGet("/presentations", (EdgeSources sources) => sources.Joined.Values.Select((s, i) =>
            new { presentation = new { id = i, name = s.ComputerName }, channels = s.Channels.OrderBy(c => c.Key).Select(c => c.Value) }));
        app.MapPut("/clients/{name}", async (string name, HttpRequest request, EdgeSources sources) =>
            sources.Clients[name] = await new StreamReader(request.Body).ReadToEndAsync());
        app.MapGet("/clients/{name}", (string name, EdgeSources sources) =>
            sources.Clients.TryGetValue(name, out var client) ? Results.Text(client, "application/json") : Results.NotFound());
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

    public ConcurrentDictionary<string, string> Clients { get; } = new();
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

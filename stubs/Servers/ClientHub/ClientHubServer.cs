// Stand-in for the management server's client hub (its "ClientHubConnection" reception), which can't be
// had here: a SignalR hub that relays what it is sent. Each data line a client sends with its key
// (a stream's key, "peer" or "peer answer") goes on, with that key, to every other client.

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;

namespace Stubs.Servers.ClientHub;

public sealed class ClientHubServer : IDisposable
{
    private readonly WebApplication app;

    /// <summary>Listens on 127.0.0.1 at /path, on a free port unless one is given.</summary>
    public ClientHubServer(string path, int port = 0)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        builder.Services.AddSignalR();
        app = builder.Build();
        app.MapHub<RelayHub>("/" + path);
        app.StartAsync().GetAwaiter().GetResult();
        Address = $"{app.Urls.First()}/{path}";
    }

    /// <summary>The hub's URL.</summary>
    public string Address { get; }

    public void Dispose() => app.DisposeAsync().AsTask().GetAwaiter().GetResult();
}

public class RelayHub : Hub
{
    /// <summary>The cloud DVR's start and stop of the clients' streams, passed on to every other client.</summary>
    public Task StartStreaming() => Clients.Others.SendAsync("StartStreaming");

    public Task StopStreaming() => Clients.Others.SendAsync("StopStreaming");

    public Task SendData(string key, string data) => Clients.Others.SendAsync("ReceiveData", key, data);
}

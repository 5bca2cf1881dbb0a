using System.Net;
using System.Net.Sockets;
using DravaFen.API;
using MPLATFORMLib;
using SoldeNia.Core.Desktop.IOC;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.LocalAPI;

/// <summary>
/// The API server as the locator makes it: services registered in the shared container, the port
/// from DravaFenInfo.API_PORT (a free one here), reached on 127.0.0.1.
/// </summary>
public class APIServerTests : IDisposable
{
    private readonly APIServer server;
    private readonly HttpClient client = new();

    public APIServerTests()
    {
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        DravaFenInfo.API_PORT = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        client.BaseAddress = new Uri($"http://127.0.0.1:{DravaFenInfo.API_PORT}/api/");
        server = new APIServer();
    }

    public void Dispose()
    {
        server.CancellationTokenSource.Cancel();
        client.Dispose();
    }

    private static T Register<T>(T service) where T : class
    {
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Unregister<T>();
        SimpleIoc.Default.Register(() => service);
        return service;
    }

    [Fact]
    public async Task RemoteAudioRoutes_SetTheLinksAudioDeviceAndGain()
    {
        MPLink link = Register(new MPLink());
        var live = (MLiveClass)link.GetMObject();

        (await client.GetAsync("audio/device/Line%20In/3")).EnsureSuccessStatusCode();
        live.DeviceGet("audio", out string device, out _);
        live.PropsGet("object::audio_gain", out string gain);
        Assert.Equal(("Line In", "3"), (device, gain));

        (await client.GetAsync("audio/gain/9")).EnsureSuccessStatusCode();
        live.PropsGet("object::audio_gain", out gain);
        Assert.Equal("9", gain);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("audio/gain/loud")).StatusCode);
    }

    [Fact]
    public async Task AnUnknownRoute_Answers404()
    {
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("nosuchroute")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync("audio/gain/3", null)).StatusCode);
    }
}

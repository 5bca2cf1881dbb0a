/*
 * Checks how a camera service follows a camera device: status read and refreshed, the device lost
 * once it stops answering, and values the camera sends by UDP, accepted only from the connected
 * camera's address. DataInputs gives a data input collection saved in a fresh temporary folder.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DravaFen.Features.Rayfin;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using Stubs.Rayfin;
using Xunit;

namespace DravaFen.Tests.Rayfin;

public sealed class RayfinServiceTests : IDisposable
{
    private readonly RayfinCameraDevice camera = new("SoldeNia Rayfin #7 v2.1", discoverable: false);
    private readonly RayfinIPService address = new();

    public RayfinServiceTests() => address.IPAddress = camera.Address;

    /// <summary>With no address, the poll that goes on calls nothing.</summary>
    public void Dispose()
    {
        address.IPAddress = null;
        camera.Dispose();
    }

    [Fact]
    public async Task ThePollShowsTheStateThenItsChangesAndThreeMissedPingsLoseTheCamera()
    {
        camera["CPUTemp"] = "41.5";
        camera["SerialNumber"] = "7";
        var service = Connect();

        await Wait.Until(() => service.SystemInfoVM.CPUTemp == 41.5 && service.RestHelper.IsConnected);
        camera["CPUTemp"] = "44";
        await Wait.Until(() => service.SystemInfoVM.CPUTemp == 44);
        Assert.Equal("7", service.SystemInfoVM.SerialNumber);

        camera.Dispose();
        var lost = Stopwatch.StartNew();
        await Wait.Until(() => !service.RestHelper.IsConnected);
        // Loss may not show before 1.5 seconds.
        Assert.True(lost.Elapsed > TimeSpan.FromSeconds(1.5));
    }

    [Fact]
    public async Task ADataValueTheConnectedCameraSendsIsShownUntilItIsASecondOld_NoOtherSendersLine()
    {
        camera["Roll"] = "12.5";
        camera.DataReadings = ["Roll"];
        // Port 0 lets the system pick; ListeningPort is then used as the send target.
        var udp = new SubCUDPListener(0);
        // As the locator makes it, the camera address comes once the camera is connected.
        address.IPAddress = null;
        var data = new RayfinService(address, udp, DataInputs(), null).RayfinDefinedDataVM;
        var keys = new System.Collections.Concurrent.ConcurrentBag<string>();
        data.DataChanged += (s, values) => Array.ForEach(values.Keys.ToArray(), keys.Add);
        // Another loopback address, whose lines must never show.
        using var other = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0));
        var port = new IPEndPoint(IPAddress.Loopback, udp.ListeningPort);

        // The camera sends while the service has no address; nothing may show after 600 ms.
        camera.DataDestination = port;
        await other.SendAsync(Encoding.UTF8.GetBytes("Pitch=3"), port);
        await Task.Delay(600);
        Assert.Empty(keys);
        address.IPAddress = camera.Address;
        await Wait.Until(() => data.HasRoll);
        await other.SendAsync(Encoding.UTF8.GetBytes("Pitch=3"), port);
        // Cleared after the second Pitch send, so any Pitch key later counted would come from it.
        keys.Clear();
        // At least two Roll notices show the value is raised again while it keeps arriving.
        await Wait.Until(() => keys.Count(k => k == "Roll") >= 2);
        Assert.Equal("12.5", data.Roll);
        Assert.DoesNotContain("Pitch", keys);

        // With sending stopped, Roll must stay shown for more than 0.7 seconds, then go with all
        // data.
        camera.DataDestination = null;
        var silent = Stopwatch.StartNew();
        await Wait.Until(() => !data.HasRoll);
        Assert.True(silent.Elapsed > TimeSpan.FromSeconds(0.7));
        Assert.Empty(data.Data);
    }

    /// <summary>The program's data inputs, none saved.</summary>
    internal static DataIOCollectionVM DataInputs() => new(new JSONFileCRUD(Directory.CreateTempSubdirectory().FullName), new DataSelectionVM(), new DataSelectionVM());

    private RayfinService Connect() => new(address, new SubCUDPListener(0), DataInputs(), null);
}

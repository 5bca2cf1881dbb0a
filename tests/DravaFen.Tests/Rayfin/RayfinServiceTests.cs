using System.Diagnostics;
using System.Net;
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
        Assert.True(lost.Elapsed > TimeSpan.FromSeconds(1.5));
    }

    [Fact]
    public async Task ADataValueTheCameraSendsIsShownUntilItIsASecondOld()
    {
        camera["Roll"] = "12.5";
        camera.DataReadings = ["Roll"];
        var udp = new SubCUDPListener(0);
        var data = new RayfinService(address, udp, DataInputs(), null).RayfinDefinedDataVM;

        camera.DataDestination = new IPEndPoint(IPAddress.Loopback, udp.ListeningPort);
        await Wait.Until(() => data.HasRoll);
        Assert.Equal("12.5", data.Roll);
        Assert.Contains(data.Data, d => d.Key == "Roll");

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

using System.Diagnostics;
using DravaFen.Features.Rayfin;
using Stubs.Rayfin;
using Xunit;

namespace DravaFen.Tests.Rayfin;

public sealed class RayfinServiceTests : IDisposable
{
    private readonly RayfinCameraDevice camera = new("SoldeNia Rayfin #7 v2.1");

    public void Dispose() => camera.Dispose();

    [Fact]
    public async Task ThePollShowsTheStateThenItsChangesAndThreeMissedPingsLoseTheCamera()
    {
        camera["CPUTemp"] = "41.5";
        camera["SerialNumber"] = "7";
        var service = new RayfinService(new RayfinIPService { IPAddress = camera.Address }, null, null, null);

        await Wait.Until(() => service.SystemInfoVM.CPUTemp == 41.5 && service.RestHelper.IsConnected);
        camera["CPUTemp"] = "44";
        await Wait.Until(() => service.SystemInfoVM.CPUTemp == 44);
        Assert.Equal("7", service.SystemInfoVM.SerialNumber);

        camera.Dispose();
        var lost = Stopwatch.StartNew();
        await Wait.Until(() => !service.RestHelper.IsConnected);
        Assert.True(lost.Elapsed > TimeSpan.FromSeconds(1.5));
    }
}

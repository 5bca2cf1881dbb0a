/*
 * Checks that connecting a detected camera through the connection view model starts the service's
 * camera input on that camera's RTSP address, and that the address object given to the service
 * ends up holding the camera's IP, though the view model only received the input.
 */
using DravaFen.Features.Rayfin;
using SoldeNia.WPF.Infrastructure.Communication;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using Xunit;

namespace DravaFen.Tests.Rayfin;

public class RayfinConnectionVMTests
{
    [Fact]
    public async Task ConnectingADetectedCameraPlaysItsRTSPAddressAndPointsTheCameraLinkAtIt()
    {
        var address = new RayfinIPService();
        var service = new RayfinService(address, new SubCUDPListener(0), RayfinServiceTests.DataInputs(), null);
        var camera = new RayfinCameraControlVM(new RayfinCamera("SoldeNia Rayfin #5 v2.1", "127.0.0.1", false), new OnvifCoreRTSPGrabber());

        new RayfinConnectionVM(null, service.RayfinInput, null).ConnectCmd.Execute(camera);

        // IsStarted is nullable and set asynchronously, so it is polled.
        await Wait.Until(() => service.RayfinInput.IsStarted == true);
        Assert.Equal("rtsp://127.0.0.1:5540/ch0", service.RayfinInput.RTSPAddress);
        Assert.Equal("127.0.0.1", address.IPAddress);
        address.IPAddress = null;
    }
}

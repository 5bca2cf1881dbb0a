/*
 * Tests for the network video inputs: an IP camera over RTSP, a UDP input and an NDI input, each
 * driven through its view model. Each test starts the input, polls with EdgeOutputTests.Until
 * until the link or preview reports that it started, then checks the address or source the input
 * played.
 */
using DravaFen.Features.Edge;
using DravaFen.Features.EthernetInput;
using DravaFen.Tests.Outputs;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using Xunit;

namespace DravaFen.Tests.Inputs;

public class NetworkInputTests
{
    [Fact]
    public async Task TheIPCameraPlaysItsAddressInThePixelFormatChosen_TellsWhenTheSignalGoes_AndStops()
    {
        var link = new MPLink();
        // The chosen pixel format is passed to the link as a property, which is checked below.
        var input = new MPLinkInputVM(link, null, null) { PixelFormat = eMFCC.eMFCC_NV12 };
        var video = new List<bool>();
        input.HasVideoChanged += (s, hasVideo) => video.Add(hasVideo);

        // The inputs wizard's camera button plays the camera's address on the channel's network input.
        new RTSPConnectionService(input, null).ConnectCmd.Execute(new RayfinCameraControlVM(new RayfinCamera("Rayfin 3", "127.0.0.1", false), new OnvifCoreRTSPGrabber()));
        await EdgeOutputTests.Until(() => input.IsStarted == true);
        link.FileNameGet(out var address, out var properties);
        // The RTSP address is built from the camera's host, port 5540 and path ch0.
        Assert.Equal("rtsp://127.0.0.1:5540/ch0", address);
        Assert.Contains("pixel_format=NV12", properties);

        // The stand-in's source closing is the camera's stream ending.
        link.ObjectClose();
        await input.StopAsync();

        Assert.False(input.IsStarted);
        // The signal is reported once when video appears and once when it goes, in that order.
        Assert.Equal(new[] { true, false }, video);
    }

    [Fact]
    public async Task TheUDPInputPlaysItsChannelsLinkOnItsAddress_AndAStoppedOneNoLonger()
    {
        var link = new MPLink();
        var input = new UDPInputVM(link, new SoldeNiaPreview()) { Address = "127.0.0.1", Parameters = "5000" };

        input.StartCmd.Execute(null);
        await EdgeOutputTests.Until(() => link.IsStarted == true);
        Assert.Equal("udp://127.0.0.1:5000?overrun_nonfatal=1&fifo_size=50000000", link.GetAddress());

        input.StopCmd.Execute(null);
        // Stopping the input stops the channel's link.
        await EdgeOutputTests.Until(() => link.IsStarted == false);
    }

    [Fact]
    public async Task TheNDIInputFindsTheSourceAnNDIOutputOffers_AndPreviewsIt()
    {
        // An NDI output on channel 7 offers its source under the name "DravaFen Channel 7".
        new NDIOutputVM(new SoldeNiaPreview(), 7).StartCmd.Execute(null);
        var live = new MLiveClass();
        var preview = new SoldeNiaPreview();
        var input = new NDIInputVM(live, preview);

        // Each poll refreshes the source list, because the output's source may not be found on the
        // first scan.
        await EdgeOutputTests.Until(() =>
        {
            input.RefreshCmd.Execute(null);
            return input.Sources.Contains("DravaFen Channel 7");
        });
        input.SelectedSource = "DravaFen Channel 7";
        input.StartCmd.Execute(null);

        await EdgeOutputTests.Until(() => preview.IsStarted == true);
        live.DeviceGet("video", out _, out var source);
        // The live device's video source is the one selected.
        Assert.Equal("DravaFen Channel 7", source);
    }
}

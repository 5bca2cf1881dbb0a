using System.Reflection;
using DravaFen.Features.Channels;
using DravaFen.Features.CloudDVR;
using DravaFen.Features.Hub;
using DravaFen.Features.Edge;
using DravaFen.Features.VideoOutput;
using DravaFen.ViewModels;
using Microsoft.AspNetCore.SignalR.Client;
using MPLATFORMLib;
using SoldeNia.Core.Features.Hub;
using SoldeNia.Core.Models;
using SoldeNia.WebRTC.Viewer;
using SoldeNia.WPF.Shared.Unsorted;
using Stubs.Servers.ClientHub;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using Xunit;

namespace DravaFen.Tests.Outputs;

public class ChannelOutputTests
{
    // The cloud DVR, another client of the management server's hub, starts and stops the channel's stream.
    [Fact]
    public async Task TheCloudDvrStartsAndStopsTheStreamingPanelThroughTheTimecodeMixer()
    {
        using var server = new ClientHubServer("ClientHubConnection");
        var program = new ClientHubConnectionService();
        var cloudDvr = new ClientHubConnectionService();
        await program.CreateMainHubConnection(server.Address, null);
        await cloudDvr.CreateMainHubConnection(server.Address, null);
        var input = new MPLink();
        await input.StartAsync("srt://127.0.0.1:9000");
        var streamer = new SRTStreamer();
        var panel = new SoldeNiaMultiStreamingVM(new IPreviewInput[] { input }, new ISoldeNiaStream[] { streamer }, Array.Empty<ServerId>(), new ChannelNameVM(),
            new VideoScalingService(), new DataRelayService(), new TimecodeReader(), null, null, null);
        HubConnection hub = program.MainHubConnection.HubConnection;
        _ = new CloudDVRService(hub, new HubService(hub), panel, () => true);

        await cloudDvr.MainHubConnection.HubConnection.InvokeAsync("StartStreaming");
        await EdgeOutputTests.Until(() => panel.IsStreaming == true);
        Assert.True(streamer.IsStarted);

        await cloudDvr.MainHubConnection.HubConnection.InvokeAsync("StopStreaming");
        await EdgeOutputTests.Until(() => panel.IsStreaming == false);
    }

    [Fact]
    public async Task TheNdiOutputOffersTheChannelUnderItsName()
    {
        var output = new NDIOutputVM(new SoldeNiaPreview(), 2);

        output.StartCmd.Execute(null);

        var renderer = Field<MRendererClass>(output, "output");
        await EdgeOutputTests.Until(() =>
        {
            renderer.DeviceGet("renderer", out var name, out var source);
            return name == "NDI Renderer" && source == "DravaFen Channel 2";
        });
    }

    // The panel offers what the renderer lists (here the stand-in's NDI renderer alone); a card the
    // renderer refuses goes to the dialog service (WPF), which the test stops short of.
    [Fact]
    public void TheVideoCardOutputPlaysThePreviewOutOfTheCardChosen_AndStops()
    {
        var output = new VideoOutputVM(new SoldeNiaPreview(), null);
        output.Output = output.Outputs.First();

        output.StartCmd.Execute(null);
        Assert.True(output.IsStarted);
        output.StopCmd.Execute(null);
        Field<MRendererClass>(output, "renderer").ObjectStateGet(out var state);
        Assert.NotEqual(eMState.eMS_Running, state);
        Assert.False(output.IsStarted);
    }

    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(owner)!;
}

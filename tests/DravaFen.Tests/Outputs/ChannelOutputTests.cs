using System.Reflection;
using DravaFen.Features.Channels;
using DravaFen.Features.Edge;
using DravaFen.Features.VideoOutput;
using DravaFen.ViewModels;
using MPLATFORMLib;
using SoldeNia.Core.Models;
using SoldeNia.WebRTC.Viewer;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using Xunit;

namespace DravaFen.Tests.Outputs;

public class ChannelOutputTests
{
    [Fact]
    public async Task TheStreamingPanelStreamsTheInputThroughTheTimecodeMixer()
    {
        var input = new MPLink();
        await input.StartAsync("srt://127.0.0.1:9000");
        var streamer = new SRTStreamer();
        var panel = new SoldeNiaMultiStreamingVM(new IPreviewInput[] { input }, new ISoldeNiaStream[] { streamer }, Array.Empty<ServerId>(), new ChannelNameVM(),
            new VideoScalingService(), new DataRelayService(), new TimecodeReader(), null, null, null);

        panel.StartCmd.Execute(null);

        await EdgeOutputTests.Until(() => panel.IsStreaming == true);
        Assert.True(streamer.IsStarted);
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

    [Fact]
    public void TheVideoCardOutputPlaysTheChannelOutOfTheChosenCard()
    {
        var output = new VideoOutputVM(new SoldeNiaPreview(), null) { Output = "SDI 1" };

        output.StartCmd.Execute(null);

        var renderer = Field<MRendererClass>(output, "renderer");
        renderer.DeviceGet("renderer", out var card, out _);
        renderer.ObjectStateGet(out var state);
        Assert.Equal("SDI 1", card);
        Assert.Equal(eMState.eMS_Running, state);
        Assert.True(output.IsStarted);
    }

    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(owner)!;
}

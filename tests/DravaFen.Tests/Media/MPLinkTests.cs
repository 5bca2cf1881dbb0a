using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.Media;

public class MPLinkTests
{
    // The SDK stand-in opens nothing on the network.
    private const string Address = "srt://127.0.0.1:9000";

    [Fact]
    public async Task StartOpensTheAddressAndLinksAStabilizedLiveInputByName()
    {
        var link = new MPLink();
        var started = new List<bool?>();
        link.IsStartedChanged += (_, e) => started.Add(e);

        await link.StartAsync(Address, "latency=200 external_process=false");

        link.FileNameGet(out _, out var fileProps);
        Assert.Equal(Address, link.GetAddress());
        Assert.Equal("latency=200 external_process=true", fileProps);
        Assert.Equal(fileProps, link.Parameters);
        Assert.Equal("5", link.PropsGet("network.buffer_min"));
        Assert.True(Guid.TryParse(link.GetName(), out _));

        var live = Assert.IsType<MLiveClass>(link.GetMObject());
        live.DeviceGet("mplink", out var device, out _);
        Assert.Equal("mp://" + link.GetName(), device);
        Assert.Equal("true", Prop(live, "object::stabilize_fps"));
        Assert.Equal("false", Prop(live, "object::no_signal.enabled"));
        Assert.Equal("2000", Prop(live, "object::no_signal.max_wait_msec"));
        live.ObjectStateGet(out var liveState);
        Assert.Equal(eMState.eMS_Running, liveState);
        Assert.Equal(new bool?[] { true }, started);
        Assert.True(link.HasSignal);
    }

    [Fact]
    public async Task TheSdksConnectionEventsRaiseDisconnectedAndConnected()
    {
        var link = new MPLink();
        await link.StartAsync(Address);
        var events = new List<string>();
        link.Connected += (_, _) => events.Add("connected");
        link.Disconnected += (_, _) => events.Add("disconnected");
        // A stabilized input on the link that was stopped and started again.
        var reattached = new TaskCompletionSource();
        var stabilized = new StabilizedLiveInput(link, link.GetName(), TimeSpan.FromSeconds(2), line => { if (line.StartsWith("source reconnected")) reattached.TrySetResult(); });
        await stabilized.StartAsync();
        await stabilized.StopAsync();
        await stabilized.StartAsync();

        // The source's connection ends ("connect" "false"), then it plays again ("start").
        link.ObjectClose();
        Assert.False(link.HasSignal);
        link.FilePlayStart();

        Assert.Equal(new[] { "disconnected", "connected" }, events);
        Assert.True(link.HasSignal);
        await reattached.Task.WaitAsync(TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task StopAwaitsItsConsumersThenClosesBothInputsWithoutEvents()
    {
        var link = new MPLink();
        await link.StartAsync(Address);
        var live = (MLiveClass)link.GetMObject();
        var seen = new List<string>();
        link.Stopping += async () =>
        {
            await Task.Yield();
            live.ObjectStateGet(out var state);
            seen.Add("consumer stopped, live " + state);
        };
        link.Disconnected += (_, _) => seen.Add("disconnected");
        link.IsStartedChanged += (_, e) => seen.Add("started " + e);

        await link.StopAsync();

        live.ObjectStateGet(out var liveState);
        link.ObjectStateGet(out var fileState);
        Assert.Equal(new[] { "consumer stopped, live eMS_Running", "started False" }, seen);
        Assert.Equal(eMState.eMS_Closed, liveState);
        Assert.Equal(eMState.eMS_Closed, fileState);
        Assert.False(link.HasSignal);
    }

    [Fact]
    public async Task CancelAfterTheStartFinishedStillStops()
    {
        var link = new MPLink();
        await link.StartAsync(Address);

        await link.CancelStartAsync();

        Assert.False(link.IsStarted);
    }

    private static string Prop(MObject mObject, string name)
    {
        mObject.PropsGet(name, out var value);
        return value;
    }
}

using CommunityToolkit.Mvvm.Messaging;
using DravaFen.Features.Edge;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.Utilities;
using SymeBex.Messaging.Models;
using Xunit;

namespace DravaFen.Tests.Outputs;

// Stopping goes through SRTStreamer's stop, whose Marshal.ReleaseComObject throws on Linux; the stop
// command leaves that in its task, and the output counts as stopped all the same.
public class EdgeOutputTests : IDisposable
{
    private readonly Stubs.Servers.Edge.EdgeServer server = new();
    private readonly InlineDispatcher dispatcher = new();
    private readonly EdgeServerModel model = new();
    private EdgeSourcesService sources;

    // The exported outputs are published as the locator does it, on OutputAdded and OutputRemoved.
    [Fact]
    public async Task AnOutputStartedOnTheEdgeServerIsListedStreamingThereAndPublishedUntilStopped()
    {
        var (service, vm) = Output();
        await ConnectAsync((service, () => "Deck"));
        vm.SelectedInput = await InputAsync();
        WeakReferenceMessenger.Default.Register<OutputAdded>(this, (r, m) => IPUtilities.SoldeNiaOutputAdded(sources.ExportedOutputs));
        WeakReferenceMessenger.Default.Register<OutputRemoved>(this, (r, m) => IPUtilities.SoldeNiaOutputRemoved(sources.ExportedOutputs));

        vm.StartCmd.Execute(null);
        await Until(() => Channels() is [{ IsStreaming: true }]);

        var channel = Channels()[0];
        Assert.Equal("Deck", channel.Name);
        Assert.Equal(service.Key, channel.Key);
        Assert.Equal("127.0.0.1", channel.IP);
        Assert.Equal($"http://{server.Address}/{Environment.MachineName}/{service.Key}", vm.Address);
        Assert.True(vm.IsStreaming);
        var published = Assert.Single(IPUtilities.SoldeNiaOutputs);
        Assert.Equal("Deck", published.Name);
        Assert.Same(service, published.Output.SelectedOutput);
        Assert.Equal(("127.0.0.1", service.SRTPort), (sources.MainCommsOutputSource.Stream.OutputURI, published.Output.Stream.IncomingPort));

        vm.StopCmd.Execute(null);
        await Until(() => Channels() is [{ IsStreaming: false }]);
        Assert.False(vm.IsStreaming);
        Assert.Empty(IPUtilities.SoldeNiaOutputs);
    }

    // The start command first checks that each output has an input, and tells the user with a WPF
    // MessageBox if one has none; the test starts past that check.
    [Fact]
    public async Task SeveralChannelsStartTogether()
    {
        var (first, firstVM) = Output();
        var (second, secondVM) = Output();
        await ConnectAsync((first, () => "Deck"), (second, () => "Arm"));
        var multi = new MultiChannelEdgeOutputVM(new List<EdgeOutputVM> { firstVM, secondVM }, [firstVM, secondVM]);
        firstVM.SelectedInput = await InputAsync();
        secondVM.SelectedInput = await InputAsync();

        multi.Start();
        await Until(() => Channels().Count(c => c.IsStreaming) == 2);

        Assert.True(multi.IsStreaming);
        Assert.Equal(new[] { "Deck", "Arm" }, Channels().Select(c => c.Name));
        Assert.NotEqual(first.Key, second.Key);
    }

    // The start and refresh commands show this error with the dialog service (WPF).
    [Fact]
    public async Task BeforeConnecting_TheStartAndTheRefreshFailWithTheEdgeError()
    {
        var (service, _) = Output();
        sources = new EdgeSourcesService(dispatcher, (service, () => "Deck"));

        await Assert.ThrowsAsync<EdgeStreamingException>(async () => await service.StartAsync(await InputAsync(), null));
        await Assert.ThrowsAsync<EdgeStreamingException>(sources.RefreshAsync);
    }

    public void Dispose()
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        server.Dispose();
    }

    private (EdgeOutputService, EdgeOutputVM) Output()
    {
        var streamers = new ISoldeNiaStream[] { new SRTStreamer() };
        var data = new EdgeDataOutputService(() => sources.GetHubConnection(), new DataRelayService());
        var service = new EdgeOutputService(model, streamers, new VideoScalingService(), data);
        return (service, new EdgeOutputVM(service, streamers, null, dispatcher));
    }

    private async Task ConnectAsync(params (EdgeOutputService, Func<string>)[] outputs)
    {
        sources = new EdgeSourcesService(dispatcher, outputs);
        var serverVM = new EdgeServerVM(sources, model, dispatcher, null) { Address = server.Address };
        serverVM.ConnectCmd.Execute(null);
        await Until(() => serverVM.IsConnected == true && sources.EdgeSources.Count == 1);
    }

    private static async Task<IPreviewInput> InputAsync()
    {
        var input = new MPLink();
        await input.StartAsync("srt://127.0.0.1:9000");
        return input;
    }

    private EdgeChannel[] Channels() => sources.EdgeSources.Single().Channels?.ToArray() ?? [];

    /// <summary>
    /// Waits until the condition holds, ten seconds at most; one that reads a list while another thread changes it
    /// is asked again.
    /// </summary>
    internal static async Task Until(Func<bool> condition)
    {
        for (var i = 0; !Holds(condition); i++)
        {
            Assert.True(i < 400, "timed out");
            await Task.Delay(25);
        }
    }

    private static bool Holds(Func<bool> condition)
    {
        try
        {
            return condition();
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }
}

internal class InlineDispatcher : IDispatcher
{
    public void Invoke(Action action) => action();
}

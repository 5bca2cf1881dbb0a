using DravaFen.Features.Output;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.Outputs;

public class StreamOutputVMTests
{
    [Fact]
    public async Task TheViewModelFollowsTheSrtOutputStartingOnceItsLinkConnects()
    {
        var streamer = new SRTStreamer();
        var srt = new InspectorSRTOutput(streamer, streamer, "srt://127.0.0.1:9000");
        var model = new StreamOutput(new object[] { new SoldeNiaPreview() }, new IStreamOutput[] { srt });
        var vm = new StreamOutputVM(model);
        Assert.Same(srt, vm.SelectedOutput);

        vm.StartCmd.Execute(null);

        await EdgeOutputTests.Until(() => vm.IsStarted);
        Assert.True(srt.IsStarted);
    }
}

using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.ViewModels;

public class SoldeNiaPreviewTests
{
    [Fact]
    public async Task StopThenStart_RestartsOnTheSourceItWasGiven_AndReportsEachChange()
    {
        var source = new MLiveClass();
        var preview = new SoldeNiaPreview();
        var changes = new List<bool?>();
        var events = new List<string>();
        preview.IsStartedChanged += (s, started) => changes.Add(started);
        preview.OnEvent += (channel, name, param, eventObject) => events.Add(name);

        await preview.StartAsync(source);
        preview.Stop();
        preview.Start();
        source.ObjectClose();

        Assert.Equal(new bool?[] { true, false, true }, changes);
        // Only an object started on the source loses it when the source closes.
        Assert.Equal("error-abort", events.Last());
    }
}

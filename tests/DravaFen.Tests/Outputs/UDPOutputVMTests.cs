using System.Reflection;
using DravaFen.Features.Edge;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.Outputs;

// The start and stop commands end with a WPF MessageBox; the test runs what they do before it.
public class UDPOutputVMTests
{
    [Fact]
    public void AStoppedOutputNoLongerSendsToItsAddress()
    {
        var preview = new SoldeNiaPreview();
        var output = new UDPOutputVM(preview) { Address = "127.0.0.1", Parameters = "5000" };
        var writer = (MWriterClass)typeof(UDPOutputVM).GetField("writer", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(output)!;

        output.Start();
        Assert.Equal("udp://127.0.0.1:5000?overrun_nonfatal=1&fifo_size=50000000", writer.URI);

        output.Stop();
        Assert.Empty(writer.URI);
        Assert.True(preview.IsStarted);
    }
}

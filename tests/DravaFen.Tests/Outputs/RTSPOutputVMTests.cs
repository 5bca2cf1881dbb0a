/*
 * Checks that an RTSP output started on a chosen local address serves its stream there. An input
 * link is started first, and the output is given loopback and Id 2. Its private writer's
 * configured URL must then match the published stream address.
 */
using System.Net;
using System.Reflection;
using DravaFen.Features.RTSPOutput;
using MPLATFORMLib;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using Xunit;

namespace DravaFen.Tests.Outputs;

public class RTSPOutputVMTests
{
    [Fact]
    public async Task TheOutputIsServedOnTheChosenLocalAddress()
    {
        var input = new MPLink();
        await input.StartAsync("srt://127.0.0.1:9000");
        var output = new RTSPOutputVM(new IPreviewInput[] { input }, new VideoScalingService()) { Id = 2 };
        Assert.Contains(IPAddress.Loopback, output.IPAddresses);
        output.IPAddress = IPAddress.Loopback;

        output.StartCmd.Execute(null);

        var writer = (MWriterClass)typeof(RTSPOutputVM).GetField("writer", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(output)!;
        writer.ConfigGet("format::url", out var url);
        // The last path segment of the expected address is the output's Id, 2.
        Assert.Equal("rtsp://127.0.0.1:5008/2", output.StreamAddress);
        Assert.Equal(output.StreamAddress, url);
        Assert.True(output.IsStarted);
    }
}

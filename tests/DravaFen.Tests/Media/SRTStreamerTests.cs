using System.Reflection;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.Media;

// Built through the JSON constructor: the other one probes for H.265 and then calls
// Marshal.ReleaseComObject, which has no COM to release on Linux.
public class SRTStreamerTests
{
    [Fact]
    public async Task StartListensForSrtWithTheEncoderAndTheStoredProperties()
    {
        var streamer = new SRTStreamer { Encoder = "n265" };
        streamer.PropsSet("srt.latency", "200");
        streamer.PropsSet("SoldeNia:channel", "2");
        var connected = 0;
        streamer.Connected += (_, _) => connected++;

        await streamer.StartAsync(new MPreviewClass());

        var writer = Writer(streamer);
        Assert.Equal("mpegts", Config(writer, "format"));
        Assert.Equal("1", Config(writer, "format::srt"));
        Assert.Equal("srt://:9000", Config(writer, "format::url"));
        Assert.Equal("mpegaudio", Config(writer, "format::audio"));
        // H.265 isn't offered here, so the encoder falls back to MPEG-4.
        Assert.Equal("mpeg4", Config(writer, "format::video"));
        writer.PropsGet("srt.latency", out var latency);
        writer.PropsGet("SoldeNia:channel", out var appProperty);
        Assert.Equal("200", latency);
        Assert.Null(appProperty);
        Assert.True(streamer.IsStarted);
        Assert.Equal(1, connected);
    }

    [Fact]
    public async Task AnAbortedWriterReportsTheStreamDisconnected()
    {
        var streamer = new SRTStreamer();
        var plugin = new MPreviewClass();
        await streamer.StartAsync(plugin);
        var disconnected = 0;
        streamer.Disconnected += (_, _) => disconnected++;

        plugin.ObjectClose();

        Assert.False(streamer.IsStarted);
        Assert.Equal(1, disconnected);

        // A stop during the drop ends the retries, and a later start is a new stream, not a
        // reconnect. (The stop's last line, the COM release, throws on the stand-in writer.)
        await Record.ExceptionAsync(streamer.StopAsync);
        Assert.False(((System.Timers.Timer)typeof(SRTStreamer).GetField("reconnectionTimer", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(streamer)!).Enabled);
        await streamer.StartAsync(plugin);
        Assert.True(streamer.IsStarted);
    }

    private static MWriterClass Writer(SRTStreamer streamer) =>
        (MWriterClass)typeof(SRTStreamer).GetField("writer", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(streamer)!;

    private static string Config(MWriterClass writer, string name)
    {
        writer.ConfigGet(name, out var value);
        return value;
    }
}

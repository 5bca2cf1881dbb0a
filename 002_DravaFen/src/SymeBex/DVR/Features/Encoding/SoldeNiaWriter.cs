using MPLATFORMLib;
using System.Drawing;
using System.Globalization;

namespace SymeBex.DVR.Features.Encoding;

/// <summary>
/// Writes the video of a source to an MP4 file through an MPlatform writer.
/// </summary>
public class SoldeNiaWriter
{
    private MWriterClass writer;

    /// <summary>
    /// Raised when the file is broken off, for example when its source closes.
    /// </summary>
    public event EventHandler<string> Error;

    public void Start(IMObject source, string path, string encoder, int bitrate, Size resolution, double frameRate, bool embedAudio)
    {
        writer = new MWriterClass();
        writer.ConfigSet("format", "mp4", out var attributes);
        writer.ConfigSetValue(attributes, "video", encoder, out _);
        writer.ConfigSetValue(attributes, "video::b", bitrate.ToString(CultureInfo.InvariantCulture), out _);
        writer.ConfigSetValue(attributes, "video::size", $"{resolution.Width}x{resolution.Height}", out _);
        writer.ConfigSetValue(attributes, "video::r", frameRate.ToString(CultureInfo.InvariantCulture), out _);
        writer.ConfigSetValue(attributes, "audio", embedAudio ? "aac" : "none", out _);
        writer.ConfigSetValue(attributes, "url", path, out _);
        writer.OnEventSafe += (name, eventName, param, eventObject) =>
        {
            if (eventName.StartsWith("error"))
            {
                Error?.Invoke(this, $"{path}: {eventName} {param}");
            }
        };
        writer.ObjectStart(source);
    }

    public void Stop()
    {
        writer?.ObjectClose();
        writer = null;
    }
}

// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): a grabbed frame, MFrame.
// Nothing is decoded, so a frame is blank in its object's format: its pixels are zero bytes in rows of
// 32-bit pixels; saved to a file, it is written there as an uncompressed BMP image of that size.

using System.Runtime.InteropServices;

namespace MPLATFORMLib;

public class MFrame
{
    private readonly M_VID_PROPS format;
    private bool released;
    private GCHandle pixels;
    private readonly DateTime grabbed = DateTime.Now;

    internal MFrame(M_VID_PROPS format) => this.format = format;

    public void FrameVideoSaveToFile(string path)
    {
        ObjectDisposedException.ThrowIf(released, this);
        var width = Math.Max(format.nWidth, 0);
        var height = Math.Max(format.nHeight, 0);
        var stride = (width * 3 + 3) / 4 * 4;
        using var writer = new BinaryWriter(File.Create(path));
        writer.Write((byte)'B');
        writer.Write((byte)'M');
        writer.Write(54 + stride * height);
        writer.Write(0);
        writer.Write(54);
        writer.Write(40);
        writer.Write(width);
        writer.Write(height);
        writer.Write((short)1);
        writer.Write((short)24);
        writer.Write(0);
        writer.Write(stride * height);
        writer.Write(new byte[16]);
        writer.Write(new byte[stride * height]);
    }

    public void FrameVideoGetProps(out M_VID_PROPS props)
    {
        props = format;
        props.nRowBytes = Math.Max(format.nWidth, 0) * 4;
    }

    /// <summary>Hands out the frame's pixels, which stay in place until the frame is released.</summary>
    public void FrameVideoGetBytes(out int cbSize, out long pbVideo)
    {
        ObjectDisposedException.ThrowIf(released, this);
        FrameVideoGetProps(out var props);
        cbSize = props.nRowBytes * Math.Max(props.nHeight, 0);
        if (!pixels.IsAllocated)
        {
            pixels = GCHandle.Alloc(new byte[cbSize], GCHandleType.Pinned);
        }
        pbVideo = pixels.AddrOfPinnedObject();
    }

    /// <summary>The frame's time: its timecode is the time of day it was grabbed at, at 25 frames a second.</summary>
    public void FrameTimeGet(out M_TIME time)
    {
        time = new M_TIME
        {
            rtStartTime = grabbed.Ticks,
            tcFrame = new M_TIMECODE { nHours = grabbed.Hour, nMinutes = grabbed.Minute, nSeconds = grabbed.Second, nFrames = grabbed.Millisecond / 40 }
        };
    }

    public void FrameRelease()
    {
        released = true;
        if (pixels.IsAllocated)
        {
            pixels.Free();
        }
    }
}

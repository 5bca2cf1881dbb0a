// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): the mixer, preview and
// renderer objects. They keep their properties, the mixer's sources and their places, and the
// preview switch; writers can be started on the mixer and the preview (IMPlugins). Nothing is mixed,
// shown or sent to an output card.

using System.Runtime.InteropServices;

namespace MPLATFORMLib;

public class MMixerClass : MObject, IMPlugins
{
    private readonly Dictionary<string, (object Source, string Position)> streams = new();

    /// <summary>Adds a source to the mix under an id, at a position ("x= y= w= h=", shares of the frame).</summary>
    public void StreamsAdd(string streamId, object source, string position)
    {
        lock (streams) streams[streamId] = (source, position);
    }

    public void StreamsRemove(string streamId)
    {
        lock (streams) streams.Remove(streamId);
    }
}

public class MPreviewClass : MObject, IMPlugins
{
    private (string Device, int Audio, int Video) enabled;

    /// <summary>Switches the preview's audio and video on (1) or off (0).</summary>
    public void PreviewEnable(string device, int audio, int video) => enabled = (device, audio, video);

    public void PreviewEnableGet(out string device, out int audio, out int video) => (device, audio, video) = enabled;
}

/// <summary>
/// A renderer to an output card or the network (NDI); this machine has no output cards, so it lists
/// only the NDI renderer, and refuses to start on a device it doesn't list.
/// </summary>
public class MRendererClass : MObject
{
    private const string NDIRenderer = "NDI Renderer";
    private static readonly List<MRendererClass> running = new();

    /// <summary>The sources the running NDI renderers of this process offer on the network.</summary>
    internal static string[] NDISources()
    {
        lock (running)
        {
            return running.Select(r =>
            {
                r.DeviceGet("renderer", out var name, out var source);
                return (name, source);
            }).Where(d => d.name?.Contains("NDI") == true).Select(d => d.source).ToArray();
        }
    }

    public override void ObjectStart(object pSource)
    {
        DeviceGet("renderer", out var device, out _);
        if (device != NDIRenderer) throw new COMException($"No renderer device '{device}'.");
        base.ObjectStart(pSource);
        lock (running)
        {
            if (!running.Contains(this)) running.Add(this);
        }
    }

    public override void ObjectClose()
    {
        lock (running)
        {
            running.Remove(this);
        }
        base.ObjectClose();
    }

    public void DeviceGetCount(string type, out int count) => count = type == "renderer" ? 1 : 0;

    public void DeviceGetByIndex(string type, int index, out string name)
    {
        if (type != "renderer" || index != 0) throw new ArgumentOutOfRangeException(nameof(index), "There are no output cards.");
        name = NDIRenderer;
    }
}

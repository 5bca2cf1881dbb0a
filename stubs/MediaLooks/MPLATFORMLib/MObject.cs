// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): what all its objects share.
// A plain .NET object, no COM. It keeps the name, properties and formats it is given and gives them
// back; starting and closing change its state and raise its events. Nothing is decoded or shown.

namespace MPLATFORMLib;

public abstract class MObject : IMObject
{
    private static readonly object graphLock = new();
    private readonly Dictionary<string, string> props = new();
    private readonly List<MObject> sinks = new();
    private MObject source;
    private string name = string.Empty;
    private readonly M_VID_PROPS[] formats = new M_VID_PROPS[2];
    private readonly Dictionary<string, (string Name, string Param)> devices = new();
    private readonly List<object> plugins = new();

    public event MEventHandler OnEvent;
    public event MEventHandler OnEventSafe;

    public virtual void ObjectStart(object pSource)
    {
        Detach();
        source = pSource as MObject;
        lock (graphLock)
        {
            source?.sinks.Add(this);
        }
        Run("start");
    }

    /// <summary>Closes the object; objects started on it lose their source and abort.</summary>
    public virtual void ObjectClose()
    {
        Detach();
        State = eMState.eMS_Closed;
        MObject[] aborted;
        lock (graphLock)
        {
            aborted = sinks.ToArray();
            sinks.Clear();
        }
        foreach (var sink in aborted)
        {
            sink.source = null;
            sink.State = eMState.eMS_Stopped;
            sink.Raise("error-abort", string.Empty, null);
        }
    }

    public void ObjectNameGet(out string name) => name = this.name;

    public void ObjectNameSet(string name) => this.name = name ?? string.Empty;

    public void ObjectStateGet(out eMState state) => state = State;

    /// <summary>Hands out the current frame: blank, in the object's output format.</summary>
    public void ObjectFrameGet(out MFrame frame, string props)
    {
        FormatVideoGet(eMFormatType.eMFT_Output, out var format, out _, out _);
        frame = new MFrame(format);
    }

    public void PropsGet(string name, out string value)
    {
        lock (props)
        {
            props.TryGetValue(name, out value);
        }
    }

    public void PropsSet(string name, string value)
    {
        lock (props)
        {
            props[name] = value;
        }
    }

    /// <summary>Nothing is decoded: a side's format is the one set on it, empty until then.</summary>
    public void FormatVideoGet(eMFormatType type, out M_VID_PROPS props, out int formatIndex, out string formatName)
    {
        props = formats[(int)type];
        formatIndex = 0;
        formatName = string.Empty;
    }

    public void FormatVideoSet(eMFormatType type, ref M_VID_PROPS props) => formats[(int)type] = props;

    public void DeviceSet(string type, string name, string param)
    {
        lock (devices)
        {
            devices[type] = (name, param);
        }
    }

    public void DeviceGet(string type, out string name, out string param)
    {
        lock (devices)
        {
            devices.TryGetValue(type, out var device);
            (name, param) = device;
        }
    }

    /// <summary>Sends a named message to an object started on this one; "stop-req" stops it.</summary>
    public void ChSend(object target, string name, string value, object param)
    {
        if (target is not MObject channel || channel.source != this) return;
        if (name == "stop-req")
        {
            channel.Detach();
            channel.State = eMState.eMS_Stopped;
        }
        channel.Raise(name, value, param);
    }

    /// <summary>Keeps the plugins (writers, overlays) added to this object; nothing runs them.</summary>
    public void PluginsAdd(object plugin, int reserved)
    {
        lock (plugins) plugins.Add(plugin);
    }

    public void PluginsRemove(object plugin)
    {
        lock (plugins) plugins.Remove(plugin);
    }

    protected eMState State { get; set; } = eMState.eMS_Closed;

    protected void Run(string eventName)
    {
        State = eMState.eMS_Running;
        Raise(eventName, string.Empty, null);
    }

    protected void Raise(string eventName, string eventParam, object eventObject)
    {
        OnEvent?.Invoke(name, eventName, eventParam, eventObject);
        OnEventSafe?.Invoke(name, eventName, eventParam, eventObject);
    }

    private void Detach()
    {
        lock (graphLock)
        {
            source?.sinks.Remove(this);
            source = null;
        }
    }
}

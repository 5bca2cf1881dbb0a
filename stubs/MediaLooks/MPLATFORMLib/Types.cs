// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib), which no registry serves:
// the interfaces, event delegate, enums and format structure that the program's files name.

namespace MPLATFORMLib;

/// <summary>Signature of the SDK's object events (OnEvent, OnEventSafe).</summary>
public delegate void MEventHandler(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject);

/// <summary>A media object: a source, a writer or a plugin.</summary>
public interface IMObject
{
    void ObjectStart(object pSource);
    void ObjectClose();
    void ObjectNameGet(out string name);
    void ObjectNameSet(string name);
    void ObjectFrameGet(out MFrame frame, string props);
}

/// <summary>An object that other objects (writers) take their frames from.</summary>
public interface IMPlugins
{
    void ChSend(object target, string name, string value, object param);
    void PluginsAdd(object plugin, int reserved);
    void PluginsRemove(object plugin);
}

public enum eMFormatType
{
    eMFT_Input,
    eMFT_Output
}

public enum eMVideoFormat
{
    eVidFormatNTSC
}

/// <summary>Pixel formats a source can be decoded to; the default leaves the source's own.</summary>
public enum eMFCC
{
    eMFCC_Default,
    eMFCC_UYVY,
    eMFCC_YUY2,
    eMFCC_NV12,
    eMFCC_RGB32
}

public enum eMState
{
    eMS_Closed,
    eMS_Stopped,
    eMS_Running
}

public struct M_VID_PROPS
{
    public int nWidth;
    public int nHeight;
    public int nRowBytes;
    public double dblRate;
    public eMVideoFormat eVideoFormat;
}

public struct M_AUD_PROPS
{
    public int nChannels;
}

public struct M_TIMECODE
{
    public int nHours;
    public int nMinutes;
    public int nSeconds;
    public int nFrames;
}

public struct M_TIME
{
    public long rtStartTime;
    public long rtEndTime;
    public M_TIMECODE tcFrame;
}

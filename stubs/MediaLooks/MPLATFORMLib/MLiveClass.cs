// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): the live input MLiveClass.
// It keeps the devices and properties it is given (MObject) and gives them back; starting raises "start".
// There are no capture devices behind it; the NDI sources it finds are those that NDI renderers
// (MRendererClass) started in this process offer.

namespace MPLATFORMLib;

public class MLiveClass : MObject
{
    /// <summary>The NDI sources seen on the network, as a string array.</summary>
    public object GetNDISources() => MRendererClass.NDISources();

    /// <summary>How many devices of the type ("audio", "video") there are: none.</summary>
    public void DeviceGetCount(string type, out int count) => count = 0;

    public void DeviceGetByIndex(string type, int index, out string name)
    {
        throw new ArgumentOutOfRangeException(nameof(index), $"There is no {type} device.");
    }

    /// <summary>Nothing is captured, so the audio format comes back empty.</summary>
    public void FormatAudioGet(eMFormatType type, out M_AUD_PROPS props) => props = default;
}

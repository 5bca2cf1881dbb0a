// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): the live input MLiveClass.
// It keeps the devices and properties it is given and gives them back; starting raises "start".
// There are no capture or NDI devices behind it.

namespace MPLATFORMLib;

public class MLiveClass : MObject
{
    private readonly Dictionary<string, (string Name, string Param)> devices = new();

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

    /// <summary>The NDI sources seen on the network: none, as nothing is searched.</summary>
    public object GetNDISources() => Array.Empty<string>();

    /// <summary>How many devices of the type ("audio", "video") there are: none.</summary>
    public void DeviceGetCount(string type, out int count) => count = 0;

    public void DeviceGetByIndex(string type, int index, out string name)
    {
        throw new ArgumentOutOfRangeException(nameof(index), $"There is no {type} device.");
    }

    /// <summary>Nothing is captured, so the audio format comes back empty.</summary>
    public void FormatAudioGet(eMFormatType type, out M_AUD_PROPS props) => props = default;
}

using MPLATFORMLib;

namespace SymeBex.FenreRia.Models;

/// <summary>
/// The live source the program takes its audio from: the devices it can take it from, and the
/// number of channels the device gives.
/// </summary>
public class FenreRiaSource : MLiveClass
{
    public IEnumerable<string> GetAudioDevices()
    {
        DeviceGetCount("audio", out var count);
        for (var i = 0; i < count; i++)
        {
            DeviceGetByIndex("audio", i, out var name);
            yield return name;
        }
    }

    public int MaxChannels
    {
        get
        {
            FormatAudioGet(eMFormatType.eMFT_Input, out var props);
            return props.nChannels;
        }
    }
}

// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): the live input MLiveClass.
// It keeps the devices and properties it is given (MObject) and gives them back; starting raises "start".
// There are no capture or NDI devices behind it.

namespace MPLATFORMLib;

public class MLiveClass : MObject
{
    /// <summary>The NDI sources seen on the network: none, as nothing is searched.</summary>
    public object GetNDISources() => Array.Empty<string>();
}

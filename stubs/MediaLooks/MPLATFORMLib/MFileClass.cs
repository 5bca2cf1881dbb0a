// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): the file/network source
// MFileClass and the playlist MPlaylistClass. They keep the address and properties they are given;
// playing raises "start", and closing a playing source ends its connection ("connect" "false").
// Nothing is opened on the network and nothing is decoded.

namespace MPLATFORMLib;

public class MFileClass : MObject
{
    private string fileName = string.Empty;
    private string fileProps = string.Empty;

    /// <summary>The source's address, as FileNameSet takes it.</summary>
    public string URI
    {
        get => fileName;
        set => FileNameSet(value, string.Empty);
    }

    public void FileNameSet(string name, string props)
    {
        fileName = name ?? string.Empty;
        fileProps = props ?? string.Empty;
    }

    public void FileNameGet(out string name) => name = fileName;

    public void FileNameGet(out string name, out string props)
    {
        name = fileName;
        props = fileProps;
    }

    public void FilePlayStart() => Run("start");

    public void FilePlayStop(double position)
    {
        if (State == eMState.eMS_Running)
        {
            State = eMState.eMS_Stopped;
        }
    }

    public override void ObjectClose()
    {
        var wasPlaying = State == eMState.eMS_Running;
        base.ObjectClose();
        if (wasPlaying)
        {
            Raise("connect", "false", null);
        }
    }
}

public class MPlaylistClass : MFileClass
{
}

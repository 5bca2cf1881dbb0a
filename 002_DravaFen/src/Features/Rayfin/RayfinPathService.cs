namespace DravaFen.Features.Rayfin;

/// <summary>
/// Relies on a RayfinFileService that is assigned once.
/// </summary>
public class RayfinPathService
{
    private readonly RayfinFileService rayfinfile;

    /// <summary>
    /// The path on the camera that a still taken there is saved under.
    /// </summary>
    public string GetStillPath()
    {
        throw new NotImplementedException("gap: issue 19");
    }
}

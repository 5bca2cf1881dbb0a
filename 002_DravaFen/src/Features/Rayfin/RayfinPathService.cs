namespace DravaFen.Features.Rayfin;

/// <summary>
/// Relies on a RayfinFileService that is assigned once.
/// </summary>
public class RayfinPathService
{
    private readonly RayfinFileService rayfinfile;

    public RayfinPathService(RayfinFileService rayfinfile)
    {
        this.rayfinfile = rayfinfile;
    }

    /// <summary>
    /// The path on the camera that a still taken there is saved under: its still directory and file
    /// name templates, which the camera fills in.
    /// </summary>
    public string GetStillPath()
    {
        return $"{rayfinfile.StillDirectory}/{rayfinfile.StillFilename}";
    }
}

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Relies on a RayfinFileService that is assigned once.
/// </summary>
public class RayfinPathService
{
    private readonly RayfinFileService rayfinFileService;

    public RayfinPathService(RayfinFileService rayfinFileService)
    {
        this.rayfinFileService = rayfinFileService;
    }

    /// <summary>
    /// The path on the camera that a still taken there is saved under: its still directory and file
    /// name templates, which the camera fills in.
    /// </summary>
    public string GetStillPath()
    {
        return $"{rayfinFileService.StillDirectory}/{rayfinFileService.StillFilename}";
    }
}

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Relies on a RayfinFileService that is assigned once.
/// </summary>
public class RayfinPathService
{
    private readonly RayfinFileService rayfinfile;
}

namespace DravaFen.Features.Rayfin;

using global::DravaFen.API.Services;

/// <summary>
/// Relies on a RayfinFileService that is assigned once.
/// </summary>
public class RayfinPathService
{
    private readonly RayfinFileService rayfinfile;
}

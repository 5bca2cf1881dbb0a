using DravaFen.API.Interfaces;

namespace DravaFen.Features.Rayfin;

using global::DravaFen.Services;

/// <summary>
/// Uses a REST helper, the EXIF service and a camera device view model to take pictures
/// asynchronously.
/// </summary>
public class RayfinInternalStillService : IAsyncPictureTaker
{
    private readonly RestHelper restHelper;
    private readonly ExifService exifService;
    private readonly SystemInfoVM cameraDevice;

    public Task<byte[]> TakePictureAsync()
    {
        throw new NotImplementedException("gap: issue 19");
    }
}

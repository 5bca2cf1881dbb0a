using DravaFen.API.Interfaces;
using DravaFen.Services;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Uses a REST helper, the EXIF service and a camera device view model to take pictures
/// asynchronously.
/// </summary>
public class RayfinStillService : IAsyncPictureTaker
{
    private readonly RestHelper restHelper;
    private readonly ExifService exifService;
    private readonly SystemInfoVM cameraDevice;

    public Task<byte[]> TakePictureAsync()
    {
        throw new NotImplementedException("gap: issue 19");
    }
}

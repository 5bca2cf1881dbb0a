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

    public RayfinInternalStillService(RestHelper restHelper, ExifService exifService)
    {
        this.restHelper = restHelper;
        this.exifService = exifService;
    }

    /// <summary>
    /// The camera takes the still and keeps it, writing into it the EXIF tags set now; no picture comes back.
    /// </summary>
    public async Task<byte[]> TakePictureAsync()
    {
        if (!await restHelper.TakeInternalStillAsync(exifService.GetTags()))
        {
            throw new InvalidOperationException("The camera didn't take the still.");
        }

        return null;
    }
}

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

    public RayfinStillService(RestHelper restHelper)
    {
        this.restHelper = restHelper;
    }

    /// <summary>
    /// The camera takes the still and sends it, to be saved topside with the EXIF tags set then.
    /// </summary>
    public async Task<byte[]> TakePictureAsync()
    {
        return await restHelper.TakeStillAsync() ?? throw new InvalidOperationException("The camera didn't send the still.");
    }
}

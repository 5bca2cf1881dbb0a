using DravaFen.ViewModels;
using System.Timers;

namespace DravaFen.Features.Rayfin;

using DravaFen.Services;

public class ExifForwardingService
{
    private readonly ExifService exifService;
    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
    /// </summary>
    private readonly System.Timers.Timer forwardingTimer;
    private readonly RayfinService rayfinService;
    private string lat, lon, latRef, lonRef;
}

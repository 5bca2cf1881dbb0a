/*
 * Polls the EXIF service once a second and sends the camera the GPS latitude, longitude and their
 * references through RayfinService's RestHelper. A send happens only when both latitude and
 * longitude are present and the set differs from the last one the camera accepted.
 */
using DravaFen.ViewModels;
using System.Timers;

namespace DravaFen.Features.Rayfin;

using DravaFen.Services;
using ExifLibrary;
using System.Globalization;

public class ExifForwardingService
{
    private readonly ExifService exifService;
    private readonly System.Timers.Timer forwardingTimer;
    private readonly RayfinService rayfinService;
    /// <summary>
    /// Last values the camera accepted; they stay null until the first success, so the first
    /// complete position is sent.
    /// </summary>
    private string lat, lon, latRef, lonRef;

    /// <summary>
    /// Every second, sends the camera the GPS position of the EXIF tags when it has changed since the last send.
    /// </summary>
    public ExifForwardingService(ExifService exifService, RayfinService rayfinService)
    {
        this.exifService = exifService;
        this.rayfinService = rayfinService;
        // One-shot timer that is restarted after each forward, so a slow send never overlaps the
        // next tick.
        forwardingTimer = new System.Timers.Timer(1000) { AutoReset = false };
        forwardingTimer.Elapsed += async (s, e) =>
        {
            await ForwardAsync();
            forwardingTimer.Start();
        };
        forwardingTimer.Start();
    }

    private async Task ForwardAsync()
    {
        Dictionary<ExifTag, object> tags = exifService.GetTags();
        // Absent tags read as null; present ones are formatted with the invariant culture so that
        // comparing and sending don't depend on the machine's locale.
        string Read(ExifTag tag) => tags.TryGetValue(tag, out object value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        (string newLat, string newLon, string newLatRef, string newLonRef) = (Read(ExifTag.GPSLatitude), Read(ExifTag.GPSLongitude), Read(ExifTag.GPSLatitudeRef), Read(ExifTag.GPSLongitudeRef));
        if (newLat == null || newLon == null || (newLat, newLon, newLatRef, newLonRef) == (lat, lon, latRef, lonRef))
        {
            return;
        }

        // Values are remembered only when the call reports success, so a failed send is retried on
        // the next tick.
        if (await rayfinService.RestHelper.SetExifGpsAsync(newLat, newLon, newLatRef, newLonRef))
        {
            (lat, lon, latRef, lonRef) = (newLat, newLon, newLatRef, newLonRef);
        }
    }
}

using System.Diagnostics;
using System.Globalization;
using DravaFen.Features.Data;
using SoldeNia.WPF.Infrastructure.Communication;

namespace SoldeNia.WPF.Shared.TimeSource;

/// <summary>
/// Takes the time from the lines of a data input, such as a GPS receiver's: the first field of a
/// line that reads as a date and time. Now runs on from the latest time by the local clock, and the
/// source stays valid while lines keep coming.
/// </summary>
public class DataTimeSource : ITimeSourceService
{
    private static readonly TimeSpan ValidFor = TimeSpan.FromSeconds(5);
    private readonly Stopwatch sinceLatest = new();
    private ISenderReceiver<CommunicationData> input;

    public event EventHandler<DateTime> DataReceived;

    public ISenderReceiver<CommunicationData> Input
    {
        get => input;
        set
        {
            if (input is not null)
            {
                input.DataReceived -= OnLine;
            }
            input = value;
            if (input is not null)
            {
                input.DataReceived += OnLine;
            }
        }
    }

    /// <summary>
    /// How the times in the lines are read: as GMT, or as GPS time.
    /// </summary>
    public DataTimeSourceVM.TargetZone Zone { get; set; }

    /// <summary>
    /// The latest time read, as the line gave it.
    /// </summary>
    public DateTimeOffset CurrentTime { get; private set; }

    public bool IsValid => sinceLatest.IsRunning && sinceLatest.Elapsed < ValidFor;

    public DateTimeOffset Now() => new DateTimeOffset(CurrentTime.ToGregorianRepresentation(Zone), TimeSpan.Zero) + sinceLatest.Elapsed;

    private void OnLine(object sender, string line)
    {
        foreach (string field in line.Split(',', ';', '\t'))
        {
            if (DateTimeOffset.TryParse(field.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTimeOffset time))
            {
                CurrentTime = time;
                sinceLatest.Restart();
                DataReceived?.Invoke(this, time.ToGregorianRepresentation(Zone));
                return;
            }
        }
    }
}

public static class GpsTime
{
    /// <summary>
    /// GPS time runs ahead of UTC by the leap seconds since 1980.
    /// </summary>
    public const int LeapSeconds = 18;

    /// <summary>
    /// The UTC calendar date and time of a time read as GMT, or as GPS time.
    /// </summary>
    public static DateTime ToGregorianRepresentation(this DateTimeOffset time, DataTimeSourceVM.TargetZone zone)
    {
        return zone == DataTimeSourceVM.TargetZone.FromGPS ? time.UtcDateTime.AddSeconds(-LeapSeconds) : time.UtcDateTime;
    }
}

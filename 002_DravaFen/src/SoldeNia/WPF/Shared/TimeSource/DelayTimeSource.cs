namespace SoldeNia.WPF.Shared.TimeSource;

/// <summary>
/// The local clock, held back by a delay (such as the video's latency); the time source the program
/// falls back to when no other source is valid.
/// </summary>
public class DelayTimeSource : ITimeSourceService
{
    public TimeSpan Delay { get; set; }

    public DateTimeOffset Now() => DateTimeOffset.Now - Delay;

    public override string ToString() => "Local Time";
}

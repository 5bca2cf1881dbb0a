using System.Diagnostics;

namespace SymeBex;

/// <summary>
/// Measures the time since it was started with a stopwatch, and reports it at each interval, so the
/// reported time does not drift with the timer's ticks.
/// </summary>
public class PrecisionTimer
{
    private readonly Stopwatch stopwatch = new();
    private readonly System.Timers.Timer timer;

    public PrecisionTimer(TimeSpan interval)
    {
        timer = new System.Timers.Timer(interval.TotalMilliseconds);
        timer.Elapsed += (s, e) => Tick?.Invoke(this, Elapsed);
    }

    /// <summary>
    /// Raised at each interval with the time since the start.
    /// </summary>
    public event EventHandler<TimeSpan> Tick;

    public TimeSpan Elapsed => stopwatch.Elapsed;

    public void Start()
    {
        stopwatch.Restart();
        timer.Start();
    }

    public void Stop()
    {
        timer.Stop();
        stopwatch.Stop();
    }
}

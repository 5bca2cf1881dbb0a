/*
 * Exposes a recording duration and an event that carries each new duration value.
 */
namespace SymeBex.Interfaces;

public interface IRecordingTimer
{
    TimeSpan RecordingDuration { get; }

    event EventHandler<TimeSpan> RecordingDurationChanged;
}

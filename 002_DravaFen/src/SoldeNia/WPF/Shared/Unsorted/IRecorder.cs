using SoldeNia.WPF.Features.Recording;

namespace SoldeNia.WPF.Shared.Unsorted;

public interface IRecorder
{
    bool IsRecording { get; }

    event EventHandler<bool> IsRecordingChanged;

    RecordingStates RecordingState { get; }

    event EventHandler<RecordingStates> RecordingStateChanged;

    TimeSpan RecordingDuration { get; }

    event EventHandler<TimeSpan> RecordingDurationChanged;

    /// <summary>
    /// The name of the file being recorded, or of the last one.
    /// </summary>
    string GetFilename();
}

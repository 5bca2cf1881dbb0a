using Microsoft.Win32;
using SoldeNia.WPF.Features.Eventing.Interfaces;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Toasts;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SoldeNia.WPF.Shared.Projects;
using System;
using System.IO;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Grid;

public partial class SyncRecordingService : IInspectionDirectoryService
{
    /// <summary>
    /// Recording state and duration are cached from the recorder's events, so the getters below
    /// report the last value the recorder raised.
    /// </summary>
    private readonly EventsService eventsService;
    private readonly MultiChannelFramegrabberVM framegrabber;
    private readonly GridPathSourceService gridPathSourceService;
    private readonly PathService pathService;
    private readonly IProjectContext projectContext;
    private readonly MultiChannelRecorder recorder;
    private readonly RecordingDirectorySyncService[] recordingDirectorySyncServices;
    private readonly ITimeSourceService timeSourceService;
    private readonly IToasterService toasterService;
    private string pathConfigurationError;
    private TimeSpan recordingDuration;
    private RecordingStates recordingState;
    /// <summary>
    /// Starts false until tag re-evaluation is requested.
    /// </summary>
    private bool reevaluateTags = false;
    private int splitTimeMinutes;
    private Timer splitTimer;

    public event EventHandler<RecordingStates> RecordingStateChanged;

    public int SplitTimeMinutes => splitTimeMinutes;

    /// <summary>
    /// Only stores the new state; nothing here raises RecordingStateChanged, so subscribers to that
    /// event are not notified from this handler.
    /// </summary>
    private void Recorder_RecordingStateChanged(object sender, RecordingStates e)
    {
        recordingState = e;
    }

    /// <summary>
    /// Stores the latest duration without raising RecordingDurationChanged.
    /// </summary>
    private void Recorder_RecordingDurationChanged(object sender, TimeSpan e)
    {
        recordingDuration = e;
    }

    public event EventHandler<TimeSpan> RecordingDurationChanged;

    public bool ReevaluateTags => reevaluateTags;

    public TimeSpan RecordingDuration => recordingDuration;

    /// <summary>
    /// Get-only with no setter or backing field, so it keeps its default of false and is
    /// independent of RecordingState.
    /// </summary>
    public bool IsRecording { get; }

    public event EventHandler<bool> ReevaluateTagsChanged;

    public event EventHandler<int> SplitTimeMinutesChanged;

    public event EventHandler<string> RecordingError;

    public event EventHandler<DirectoryInfo> DirectorySet;

    public RecordingStates RecordingState => recordingState;
}

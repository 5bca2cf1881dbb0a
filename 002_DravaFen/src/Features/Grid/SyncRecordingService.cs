/*
 * Drives a multi-channel recording into a directory built from the grid's base directory and a
 * parsed directory template. Starting sets the filename template and gives the directory to each
 * sync service and the frame grabber. It then starts the recorder and, when SplitTimeMinutes is
 * positive, starts a repeating split timer. With ReevaluateTags each split recomputes the
 * directory. The recorder's state and duration events are stored and raised again, and a second
 * constructor only serves CombinedPath from picture path sources.
 */
using Microsoft.Win32;
using SoldeNia.WPF.Features.Eventing.Interfaces;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Infrastructure.Communication;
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
    private bool reevaluateTags = false;
    private int splitTimeMinutes;
    private Timer splitTimer;
    private readonly IEnumerable<PictureURIPathSource> pathSources;

    public event EventHandler<RecordingStates> RecordingStateChanged;

    /// <summary>
    /// This is read at StartRecording; changing it mid-recording leaves the running timer's
    /// interval as it was.
    /// </summary>
    public int SplitTimeMinutes
    {
        get => splitTimeMinutes;
        set
        {
            splitTimeMinutes = value;
            SplitTimeMinutesChanged?.Invoke(this, value);
        }
    }

    /// <summary>
    /// Records every channel at once into the grid's media folder, in a new file every SplitTimeMinutes.
    /// </summary>
    public SyncRecordingService(MultiChannelRecorder recorder, GridPathSourceService gridPathSourceService, PathService pathService, MultiChannelFramegrabberVM framegrabber, RecordingDirectorySyncService[] recordingDirectorySyncServices)
    {
        this.recorder = recorder;
        this.gridPathSourceService = gridPathSourceService;
        this.pathService = pathService;
        this.framegrabber = framegrabber;
        // A null array becomes empty so SetDirectory can loop without a check.
        this.recordingDirectorySyncServices = recordingDirectorySyncServices ?? [];
        // AutoReset keeps the timer firing each interval until StopRecording stops it.
        splitTimer = new Timer { AutoReset = true };
        splitTimer.Elapsed += SplitTimer_Elapsed;
        recorder.RecordingStateChanged += Recorder_RecordingStateChanged;
        recorder.RecordingDurationChanged += Recorder_RecordingDurationChanged;
    }

    /// <summary>
    /// Only finds where the live feed's pictures go, from the picture path sources.
    /// </summary>
    public SyncRecordingService(IEnumerable<PictureURIPathSource> pathSources)
    {
        this.pathSources = pathSources;
    }

    /// <summary>
    /// The picture path sources' directories, each within the one before.
    /// </summary>
    public string CombinedPath => Path.Combine(pathSources.Select(source => source.Directory ?? string.Empty).ToArray());

    private void Recorder_RecordingStateChanged(object sender, RecordingStates e)
    {
        // The state is stored before the event fires, so handlers that read RecordingState or
        // IsRecording see the new value.
        recordingState = e;
        IsRecording = e == RecordingStates.Recording;
        RecordingStateChanged?.Invoke(this, e);
    }

    private void Recorder_RecordingDurationChanged(object sender, TimeSpan e)
    {
        recordingDuration = e;
        RecordingDurationChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Starts the recording in the base directory under the directory template filled in for now;
    /// without a base directory it reports a RecordingError and records nothing.
    /// </summary>
    public void StartRecording()
    {
        if (string.IsNullOrEmpty(gridPathSourceService.BaseDirectory))
        {
            pathConfigurationError = "Choose a folder for the grid's media before recording.";
            RecordingError?.Invoke(this, pathConfigurationError);
            return;
        }
        // The directory is computed once and given to the recorder, the sync services and the
        // frame grabber, so all of them share the same folder.
        string directory = GetDirectory();
        recorder.SetFilename(gridPathSourceService.FilenameTemplate);
        SetDirectory(directory);
        recorder.StartRecording(directory);
        // A split time of zero or less records one continuous file.
        if (splitTimeMinutes > 0)
        {
            // For example, 15 minutes gives an interval of 900000 ms.
            splitTimer.Interval = TimeSpan.FromMinutes(splitTimeMinutes).TotalMilliseconds;
            splitTimer.Start();
        }
    }

    public void StopRecording()
    {
        // The timer stops before the recorder, so no new split starts after the recorder stops.
        splitTimer.Stop();
        recorder.StopRecording();
        if (framegrabber != null)
        {
            framegrabber.PathTemplate = null;
        }
    }

    /// <summary>
    /// With ReevaluateTags the directory template is filled in anew, so the new files go where the
    /// tags now point.
    /// </summary>
    private void SplitTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        // Without ReevaluateTags the recorder splits into its current directory, and the sync
        // services and frame grabber are not told again.
        if (reevaluateTags)
        {
            string directory = GetDirectory();
            SetDirectory(directory);
            recorder.Split(directory);
        }
        else
        {
            recorder.Split();
        }
    }

    /// <summary>
    /// For example, base D:\Media and a template that parses to Line1\Run3 give
    /// D:\Media\Line1\Run3; a null template is parsed as an empty string.
    /// </summary>
    private string GetDirectory() => Path.Combine(gridPathSourceService.BaseDirectory, pathService.PathParsingService.Parse(gridPathSourceService.DirectoryTemplate ?? string.Empty));

    /// <summary>
    /// The stills, the data log and the grid's frame grabs follow the recording's directory.
    /// </summary>
    private void SetDirectory(string directory)
    {
        var info = new DirectoryInfo(directory);
        foreach (RecordingDirectorySyncService sync in recordingDirectorySyncServices)
        {
            sync.Recorder_DirectoryChanged(this, info);
        }
        if (framegrabber != null)
        {
            // The filename template is appended unparsed, so directory D:\Media\Run3 and template
            // cam_{n} give D:\Media\Run3\cam_{n}.
            framegrabber.PathTemplate = Path.Combine(directory, gridPathSourceService.FilenameTemplate);
        }
        // DirectorySet fires last, once the sync services and frame grabber already have the
        // directory.
        DirectorySet?.Invoke(this, info);
    }

    public event EventHandler<TimeSpan> RecordingDurationChanged;

    /// <summary>
    /// A change takes effect at the next split, because the split handler reads the field each
    /// time.
    /// </summary>
    public bool ReevaluateTags
    {
        get => reevaluateTags;
        set
        {
            reevaluateTags = value;
            ReevaluateTagsChanged?.Invoke(this, value);
        }
    }

    public TimeSpan RecordingDuration => recordingDuration;

    /// <summary>
    /// This is set only from the recorder's state event, and it is true only for
    /// RecordingStates.Recording.
    /// </summary>
    public bool IsRecording { get; private set; }

    public event EventHandler<bool> ReevaluateTagsChanged;

    public event EventHandler<int> SplitTimeMinutesChanged;

    /// <summary>
    /// StartRecording raises this when it finds no base directory.
    /// </summary>
    public event EventHandler<string> RecordingError;

    public event EventHandler<DirectoryInfo> DirectorySet;

    public RecordingStates RecordingState => recordingState;
}

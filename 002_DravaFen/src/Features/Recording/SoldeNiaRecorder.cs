/*
 * Records one channel's preview input to MP4 files through a SoldeNiaWriter, splits a session into
 * several files by time and names each file from templates. StartRecording opens a session, with a
 * new id and a start time, and its first file. A one-second timer then updates RecordingDuration
 * and calls Split once the current file reaches the split time. StopRecording completes the last
 * file. Start, stop and split lock on the writer, return early when the recording state doesn't
 * fit, and raise their final events after the lock is released. A writer error stops the session
 * and, with RestartOnFailure, starts a new one.
 */
using SoldeNia.Core.Models;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Extensions;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using SymeBex.DVR.Features.Encoding;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Recording
{
    public class SoldeNiaRecorder : IRecorder, SymeBex.Interfaces.IRecordingTimer, INexusRecorder, IIntegrityElementsRecorder
    {
        /// <summary>
        /// Splitting starts disabled, so this value matters only once SplitTimeMinutes enables it.
        /// </summary>
        private const int DefaultSplitTime = 15;
        /// <summary>
        /// Copied into each file's VideoInfo as ChannelNumber.
        /// </summary>
        private readonly int channel;
        private readonly IEnumerable<IPreviewInput> inputs;
        private readonly IPathParsingService pathParsingService;
        /// <summary>
        /// Supplies each VideoInfo's Created time; durations use DateTime.UtcNow instead.
        /// </summary>
        private readonly SoldeNia.Core.Interfaces.IPathTimeParsingService pathTimeParsingService;
        /// <summary>
        /// Also the lock object for start, stop and split, so a timer-driven split and a user's
        /// stop cannot interleave.
        /// </summary>
        private readonly SoldeNiaWriter writer;

        private int bitrate = 5000000;
        private bool didPreviouslyFail;
        private DirectoryInfo directory = null;
        private string directoryTemplate;
        private string encoderValue = "h264";
        private string errorMessage;
        private string filename;
        private string filenameTemplate;
        private double framerate = 30;

        private bool isEmbeddingAudio;
        private bool isRecording;
        private bool isSmartEncoding;
        /// <summary>
        /// Splitting and templating start off and are switched only by the Enable and Disable
        /// methods, which setting a split time or a directory template calls.
        /// </summary>
        private bool isSplittingEnabled = false;
        private bool isTemplatingEnabled = false;
        private int previousSplitTime = DefaultSplitTime;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private bool reevaluateTagsOnSplit;
        private Size resolution = new(1280, 720);
        private bool restartOnFailure;
        private int splitTime = DefaultSplitTime;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so Tick, Split and the
        /// duration events run off the UI thread.
        /// </summary>
        private readonly System.Timers.Timer durationTimer;
        /// <summary>
        /// Every VideoInfo of one session carries this id, across all of its split files.
        /// </summary>
        private Guid sessionId;
        /// <summary>
        /// RecordingDuration counts from this time across splits, while fileStarted is reset for
        /// each file.
        /// </summary>
        private DateTime sessionStarted;
        private DateTime fileStarted;
        /// <summary>
        /// The current file's VideoInfo; CompleteFile fills in its Duration before raising
        /// VideoCompleted.
        /// </summary>
        private VideoInfo video;

        public event EventHandler<string> EncoderChanged;

        public bool IsSmartEncoding { get => isSmartEncoding; set => SetValue(ref isSmartEncoding, value, IsSmartEncodingChanged); }

        public event EventHandler<bool> ReevaluateTagsOnSplitChanged;

        public bool RestartOnFailure { get => restartOnFailure; set => SetValue(ref restartOnFailure, value, RestartOnFailureChanged); }

        public event EventHandler<string> PathTimeParsed;

        public string ProjectPath { get; set; }

        public event EventHandler<string> FileSplit;
        public event EventHandler RecordingStopped;
        public event EventHandler<bool> RestartOnFailureChanged;

        public double FrameRate { get => framerate; set => SetValue(ref framerate, value, FrameRateChanged); }

        public event EventHandler<VideoInfo> VideoStarted;

        public event EventHandler<DirectoryInfo> DirectoryChanged;

        public event EventHandler<string> FileStarted;
        public event EventHandler<int> BitrateChanged;

        public bool ReevaluateTagsOnSplit { get => reevaluateTagsOnSplit; set => SetValue(ref reevaluateTagsOnSplit, value, ReevaluateTagsOnSplitChanged); }

        public bool IsEmbeddingAudio { get => isEmbeddingAudio; set => SetValue(ref isEmbeddingAudio, value, IsEmbeddingAudioChanged); }

        [JsonIgnore]
        public IEnumerable<Size> Resolutions { get; }

        [JsonIgnore]
        public IEnumerable<string> Encoders { get; }
        public event EventHandler RecordingStarted;
        public event EventHandler<string> FilenameTemplateChanged;

        public void EnableTemplating() => isTemplatingEnabled = true;
        public void DisableSplitting() => isSplittingEnabled = false;

        public event EventHandler<string> Error;

        [JsonIgnore]
        public TimeSpan RecordingDuration => recordingDuration;

        public event EventHandler<TimeSpan> RecordingDurationChanged;
        public event EventHandler<VideoInfo> VideoCompleted;

        public bool IsRecording => isRecording;

        public event EventHandler<bool> IsRecordingChanged;

        public string Encoder { get => encoderValue; set => SetValue(ref encoderValue, value, EncoderChanged); }

        public void EnableSplitting() => isSplittingEnabled = true;

        public event EventHandler<double> FrameRateChanged;

        public DirectoryInfo Directory { get => directory; set => SetValue(ref directory, value, DirectoryChanged); }

        /// <summary>
        /// A directory template that is set is applied from the next file on.
        /// </summary>
        public string DirectoryTemplate
        {
            get => directoryTemplate;
            set
            {
                // The field is assigned even while recording, but StartFile reads it only when the
                // next file starts.
                SetValue(ref directoryTemplate, value, DirectoryTemplateChanged);
                // Templating is enabled even for a null or empty template; StartFile then skips it
                // because it checks for emptiness.
                EnableTemplating();
            }
        }

        public int Bitrate { get => bitrate; set => SetValue(ref bitrate, value, BitrateChanged); }

        /// <summary>
        /// Unlike the Directory setter, this raises no DirectoryChanged.
        /// </summary>
        public void ClearDirectory() => directory = null;

        public string FilenameTemplate { get => filenameTemplate; set => SetValue(ref filenameTemplate, value, FilenameTemplateChanged); }

        /// <summary>
        /// A split time that is set splits the recording every so many minutes; 0 splits it never.
        /// </summary>
        public int SplitTimeMinutes
        {
            get => splitTime;
            set
            {
                SetValue(ref splitTime, value, SplitTimeMinutesChanged);
                // Zero or a negative value disables splitting. A positive value enables it even
                // during a recording, and the next tick measures it against the current file's
                // start.
                if (value > 0) EnableSplitting(); else DisableSplitting();
            }
        }

        public Size Resolution { get => resolution; set => SetValue(ref resolution, value, ResolutionChanged); }

        public event EventHandler<bool> IsSmartEncodingChanged;

        public void DisableTemplating() => isTemplatingEnabled = false;

        public event EventHandler<Size> ResolutionChanged;
        public event EventHandler<RecordingStates> RecordingStateChanged;
        public event EventHandler<string> DirectoryTemplateChanged;

        public string GetFilename() => filename;

        public IPathParsingService PathParsingService => pathParsingService;

        [JsonIgnore]
        public IEnumerable<IPreviewInput> Inputs => inputs;

        [JsonIgnore]
        public IEnumerable<double> FrameRates { get; }

        public event EventHandler<string> FileCompleted;

        public event EventHandler<bool> IsEmbeddingAudioChanged;

        [JsonIgnore]
        public RecordingStates RecordingState => recordingState;

        public event EventHandler<int> SplitTimeMinutesChanged;

        public string Path { get; private set; }

        public SoldeNiaRecorder(int channel, IEnumerable<IPreviewInput> inputs, IPathParsingService pathParsingService, SoldeNia.Core.Interfaces.IPathTimeParsingService pathTimeParsingService)
        {
            this.channel = channel;
            this.inputs = inputs;
            this.pathParsingService = pathParsingService;
            this.pathTimeParsingService = pathTimeParsingService;
            writer = new SoldeNiaWriter();
            writer.Error += Writer_Error;
            // 1000 ms, so RecordingDuration and the split check move in one-second steps.
            durationTimer = new System.Timers.Timer(1000);
            durationTimer.Elapsed += (s, e) => Tick();
            Resolutions = [new Size(1280, 720), new Size(1920, 1080), new Size(3840, 2160)];
            Encoders = ["h264", "h265"];
            FrameRates = [25, 30, 50, 60];
            // The parsing service fills the fields; StartFile appends ".mp4".
            filenameTemplate = "${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}@${channelname}";
        }

        /// <summary>
        /// Starts a recording of the started input (else the first) into a new file.
        /// </summary>
        public void StartRecording()
        {
            lock (writer)
            {
                // A second start during a recording is ignored and opens no other file.
                if (isRecording)
                {
                    return;
                }
                sessionId = Guid.NewGuid();
                sessionStarted = DateTime.UtcNow;
                // If StartFile throws, isRecording stays false, the timer is not started and the
                // exception reaches the caller.
                StartFile();
                SetValue(ref isRecording, true, IsRecordingChanged);
                SetValue(ref recordingState, RecordingStates.Recording, RecordingStateChanged);
                durationTimer.Start();
            }
            // Raised after the lock is released, so handlers don't run while it is held.
            RecordingStarted?.Invoke(this, EventArgs.Empty);
        }

        public void StopRecording()
        {
            lock (writer)
            {
                if (!isRecording)
                {
                    return;
                }
                // The timer stops first. A tick already running then waits on the lock, and its
                // Split finds isRecording false.
                durationTimer.Stop();
                CompleteFile();
                SetValue(ref isRecording, false, IsRecordingChanged);
                SetValue(ref recordingState, RecordingStates.Stopped, RecordingStateChanged);
                // The duration resets to zero on a stop; the session id stays until the next
                // start.
                SetValue(ref recordingDuration, TimeSpan.Zero, RecordingDurationChanged);
            }
            RecordingStopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ends the file being recorded and goes on in a new one, named anew from the templates.
        /// </summary>
        public void Split()
        {
            lock (writer)
            {
                // Also covers a tick that arrives after a stop.
                if (!isRecording)
                {
                    return;
                }
                CompleteFile();
                StartFile();
            }
            // Path already names the new file, so FileSplit reports where the recording continues.
            FileSplit?.Invoke(this, Path);
        }

        private void StartFile()
        {
            // With Directory null, the folder starts as an empty string.
            string folder = directory?.FullName ?? string.Empty;
            if (isTemplatingEnabled && !string.IsNullOrEmpty(directoryTemplate))
            {
                // The directory template becomes a subfolder below Directory and is parsed anew
                // for each file, so its result can differ from one split to the next.
                folder = System.IO.Path.Combine(folder, pathParsingService.Parse(directoryTemplate));
            }
            // Split files get different names only as far as the parsed template yields different
            // text.
            filename = pathParsingService.Parse(filenameTemplate) + ".mp4";
            Path = System.IO.Path.Combine(folder, filename);
            // Creates the folder and any missing parents before the writer opens the file.
            System.IO.Directory.CreateDirectory(folder);
            // Chosen again for each file: the first started input, null entries skipped, or else
            // the first input.
            IPreviewInput input = inputs.FirstOrDefault(i => i?.IsStarted == true) ?? inputs.First();
            writer.Start(input.GetMObject(), Path, encoderValue, bitrate, resolution, framerate, isEmbeddingAudio);
            video = new VideoInfo { ChannelNumber = channel, Created = pathTimeParsingService.Now(), Path = Path, SessionId = sessionId };
            // Taken after writer.Start returns; splitting and the file's Duration are measured
            // from here.
            fileStarted = DateTime.UtcNow;
            FileStarted?.Invoke(this, Path);
            VideoStarted?.Invoke(this, video);
        }

        private void CompleteFile()
        {
            // Relies on StartFile having run, because video and fileStarted belong to the current
            // file.
            writer.Stop();
            // E.g. a file started at 10:00:00 UTC and completed at 10:15:01 gets a Duration of
            // 15:01.
            video.Duration = DateTime.UtcNow - fileStarted;
            FileCompleted?.Invoke(this, Path);
            VideoCompleted?.Invoke(this, video);
        }

        /// <summary>
        /// Counts the recording's time, and splits once a file is as long as the split time.
        /// </summary>
        private void Tick()
        {
            // Session-wide: 40 minutes into a session with 15-minute splits it reads 40:00, while
            // the third file is 10 minutes old.
            SetValue(ref recordingDuration, DateTime.UtcNow - sessionStarted, RecordingDurationChanged);
            // Compares the current file's age, not the session's age. With 15 minutes, the first
            // tick at or after 15:00 of the file splits it, and the next file is timed from that
            // moment.
            if (isSplittingEnabled && DateTime.UtcNow - fileStarted >= TimeSpan.FromMinutes(splitTime))
            {
                Split();
            }
        }

        /// <summary>
        /// A broken-off recording is stopped; with RestartOnFailure it starts again.
        /// </summary>
        private void Writer_Error(object sender, string message)
        {
            errorMessage = message;
            didPreviouslyFail = true;
            Error?.Invoke(this, message);
            // The stop completes the broken file and raises the stop events, so listeners see a
            // stop before any new start.
            StopRecording();
            if (restartOnFailure)
            {
                // The restart is a new session, with a new id and a duration counted from zero.
                StartRecording();
            }
        }

        /// <summary>
        /// Assigns the value and raises the event only when EqualityComparer&lt;T&gt;.Default sees
        /// a change; setting Bitrate to its current value raises nothing. This class raises no
        /// PropertyChanged.
        /// </summary>
        private void SetValue<T>(ref T field, T value, EventHandler<T> changed)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                changed?.Invoke(this, value);
            }
        }
    }
}

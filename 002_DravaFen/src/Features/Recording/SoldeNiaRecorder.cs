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
    /// <summary>
    /// Records one channel to file with encoder, bitrate, resolution, frame rate, splitting and
    /// audio options.
    /// </summary>
    public class SoldeNiaRecorder : IRecorder, SymeBex.Interfaces.IRecordingTimer, INexusRecorder, IIntegrityElementsRecorder
    {
        /// <summary>
        /// Split time is in minutes; 15 means a new file every quarter hour while splitting is on.
        /// </summary>
        private const int DefaultSplitTime = 15;
        private readonly int channel;
        private readonly IEnumerable<IPreviewInput> inputs;
        private readonly IPathParsingService pathParsingService;
        private readonly SoldeNia.Core.Interfaces.IPathTimeParsingService pathTimeParsingService;
        private readonly SoldeNiaWriter writer;

        /// <summary>
        /// Default bitrate is in bits per second: 5000000 is 5 Mbit/s.
        /// </summary>
        private int bitrate = 5000000;
        private bool didPreviouslyFail;
        /// <summary>
        /// Null until a directory is set; ClearDirectory puts it back to null.
        /// </summary>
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
        /// methods.
        /// </summary>
        private bool isSplittingEnabled = false;
        private bool isTemplatingEnabled = false;
        /// <summary>
        /// Keeps the last split time, default 15, alongside the current one.
        /// </summary>
        private int previousSplitTime = DefaultSplitTime;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private bool reevaluateTagsOnSplit;
        /// <summary>
        /// Default resolution is 1280x720, larger than the stream output default of 720x480.
        /// </summary>
        private Size resolution = new(1280, 720);
        private bool restartOnFailure;
        private int splitTime = DefaultSplitTime;

        public event EventHandler<string> EncoderChanged;

        public bool IsSmartEncoding => isSmartEncoding;

        public event EventHandler<bool> ReevaluateTagsOnSplitChanged;

        public bool RestartOnFailure => restartOnFailure;

        public event EventHandler<string> PathTimeParsed;

        public string ProjectPath { get; }

        public event EventHandler<string> FileSplit;
        public event EventHandler RecordingStopped;
        public event EventHandler<bool> RestartOnFailureChanged;

        public double FrameRate => framerate;

        public event EventHandler<VideoInfo> VideoStarted;

        public event EventHandler<DirectoryInfo> DirectoryChanged;

        public event EventHandler<string> FileStarted;
        public event EventHandler<int> BitrateChanged;

        public bool ReevaluateTagsOnSplit => reevaluateTagsOnSplit;

        public bool IsEmbeddingAudio => isEmbeddingAudio;

        [JsonIgnore]
        public IEnumerable<Size> Resolutions { get; }

        [JsonIgnore]
        public IEnumerable<string> Encoders { get; }
        public event EventHandler RecordingStarted;
        public event EventHandler<string> FilenameTemplateChanged;

        /// <summary>
        /// These only flip flags; they do not change a recording already in progress.
        /// </summary>
        public void EnableTemplating() => isTemplatingEnabled = true;
        public void DisableSplitting() => isSplittingEnabled = false;

        public event EventHandler<string> Error;

        [JsonIgnore]
        public TimeSpan RecordingDuration => recordingDuration;

        public event EventHandler<TimeSpan> RecordingDurationChanged;
        public event EventHandler<VideoInfo> VideoCompleted;

        public bool IsRecording => isRecording;

        public event EventHandler<bool> IsRecordingChanged;

        public string Encoder => encoderValue;

        public void EnableSplitting() => isSplittingEnabled = true;

        public event EventHandler<double> FrameRateChanged;

        public DirectoryInfo Directory => directory;

        public string DirectoryTemplate => directoryTemplate;

        public int Bitrate => bitrate;

        public void ClearDirectory() => directory = null;

        public string FilenameTemplate => filenameTemplate;

        public int SplitTimeMinutes => splitTime;

        public Size Resolution => resolution;

        public event EventHandler<bool> IsSmartEncodingChanged;

        public void DisableTemplating() => isTemplatingEnabled = false;

        public event EventHandler<Size> ResolutionChanged;
        public event EventHandler<RecordingStates> RecordingStateChanged;
        public event EventHandler<string> DirectoryTemplateChanged;

        /// <summary>
        /// Returns the raw template, not a parsed file name.
        /// </summary>
        public string GetFilename() => FilenameTemplate;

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

        public string Path { get; }
    }
}

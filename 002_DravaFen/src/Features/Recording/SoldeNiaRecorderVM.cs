using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Extensions;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.DVR.Services;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// View model mirroring one SoldeNiaRecorder's settings and state for the UI, persisted by Id.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class SoldeNiaRecorderVM : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// Same 15-minute default as the recorder, so both start out matching.
        /// </summary>
        private const int DefaultSplitTime = 15;

        private readonly IDialogService dialogService;
        private readonly SoldeNiaRecorder recorder;
        private readonly RecordingStatsService recordingStatsService;
        private int bitrate;
        /// <summary>
        /// Current and max buffer are shown next to the recording stats.
        /// </summary>
        private int currentBuffer;
        private string encoderValue;
        private double framerate;

        private bool isEmbeddingAudio;
        private bool isSmartEncoding;
        private int maxBuffer;
        private int previousSplitTime = DefaultSplitTime;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private string recordingStats;
        private bool reevaluateTagsOnSplit;
        private Size resolution;
        private bool restartOnFailure;
        private int splitTime = DefaultSplitTime;
        private RelayCommand startCmd;

        private RelayCommand stopCmd;
        public event EventHandler<string> FileCompleted;

        [JsonIgnore]
        public IEnumerable<string> Encoders { get; }

        public string RecordingStats => recordingStats;
        public bool ReevaluateTagsOnSplit => reevaluateTagsOnSplit;
        public string ProjectPath { get; }

        [JsonIgnore]
        public IEnumerable<Size> Resolutions { get; }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsSmartEncoding => isSmartEncoding;
        public int CurrentBuffer => currentBuffer;

        /// <summary>
        /// Compares by reference, so only the very recorder instance this VM wraps matches.
        /// </summary>
        public bool HasThisRecorder(SoldeNiaRecorder rec) => recorder == rec;

        [JsonIgnore]
        public IEnumerable<IPreviewInput> Inputs { get; }

        public bool RestartOnFailure => restartOnFailure;

        public double FrameRate => framerate;

        public Size Resolution => resolution;

        public int MaxBuffer => maxBuffer;
        public int SplitTimeMinutes => splitTime;

        [JsonIgnore]
        public TimeSpan RecordingDuration => recordingDuration;

        public bool IsRecording { get; }

        public string Path { get; }

        public int Bitrate => bitrate;

        public string Encoder => encoderValue;

        [JsonIgnore]
        public RecordingStates RecordingState => recordingState;

        [JsonIgnore]
        public IEnumerable<double> FrameRates { get; }

        [JsonIgnore]
        public RelayCommand StartCmd { get; }

        [JsonIgnore]
        public RelayCommand StopCmd { get; }

        public bool IsEmbeddingAudio => isEmbeddingAudio;
    }
}

/*
 * Ties one SoldeNiaRecorder to the UI and the settings store. The recorder constructor copies the
 * recorder's settings into fields. After that, any PropertyChanged on this object writes all nine
 * settings back to the recorder, whichever property changed. State, duration and file-completed
 * events flow the other way. The JSON constructor leaves the recorder null, so a read-back copy
 * only carries values, and the recorder-backed getters return null.
 */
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
        private const int DefaultSplitTime = 15;

        private readonly IDialogService dialogService;
        private readonly SoldeNiaRecorder recorder;
        private readonly RecordingStatsService recordingStatsService;
        private int bitrate;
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
        public bool ReevaluateTagsOnSplit { get => reevaluateTagsOnSplit; set => Set(ref reevaluateTagsOnSplit, value); }
        /// <summary>
        /// Read through from the recorder; null on the read-back copy.
        /// </summary>
        public string ProjectPath => recorder?.ProjectPath;

        [JsonIgnore]
        public IEnumerable<Size> Resolutions { get; }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsSmartEncoding { get => isSmartEncoding; set => Set(ref isSmartEncoding, value); }
        public int CurrentBuffer => currentBuffer;

        /// <summary>
        /// True only for the very recorder instance this object was built with.
        /// </summary>
        public bool HasThisRecorder(SoldeNiaRecorder rec) => recorder == rec;

        [JsonIgnore]
        public IEnumerable<IPreviewInput> Inputs => recorder?.Inputs;

        public bool RestartOnFailure { get => restartOnFailure; set => Set(ref restartOnFailure, value); }

        public double FrameRate { get => framerate; set => Set(ref framerate, value); }

        public Size Resolution { get => resolution; set => Set(ref resolution, value); }

        public int MaxBuffer => maxBuffer;
        /// <summary>
        /// Written back through the recorder's setter, so 0 turns the recorder's splitting off and
        /// a positive value turns it on.
        /// </summary>
        public int SplitTimeMinutes { get => splitTime; set => Set(ref splitTime, value); }

        [JsonIgnore]
        public TimeSpan RecordingDuration => recordingDuration;

        /// <summary>
        /// Follows the recorder's last reported state, so it changes when RecordingStateChanged
        /// arrives.
        /// </summary>
        [JsonIgnore]
        public bool IsRecording => recordingState == RecordingStates.Recording;

        [JsonIgnore]
        public string Path => recorder?.Path;

        public int Bitrate { get => bitrate; set => Set(ref bitrate, value); }

        public string Encoder { get => encoderValue; set => Set(ref encoderValue, value); }

        [JsonIgnore]
        public RecordingStates RecordingState => recordingState;

        [JsonIgnore]
        public IEnumerable<double> FrameRates { get; }

        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ??= new RelayCommand(() =>
        {
            try
            {
                // Start failures, such as a folder that cannot be created, are shown and not
                // thrown; the command can run only while IsRecording is false.
                recorder.StartRecording();
            }
            catch (Exception e)
            {
                ShowError(e.Message);
            }
        }, () => !IsRecording);

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() => recorder.StopRecording(), () => IsRecording);

        public bool IsEmbeddingAudio { get => isEmbeddingAudio; set => Set(ref isEmbeddingAudio, value); }

        [JsonConstructor]
        public SoldeNiaRecorderVM()
        {
        }

        /// <summary>
        /// Starts from the recorder's settings and hands each change of them on to it; shows its state.
        /// </summary>
        public SoldeNiaRecorderVM(SoldeNiaRecorder recorder, RecordingStatsService recordingStatsService, IDialogService dialogService)
        {
            this.recorder = recorder;
            this.recordingStatsService = recordingStatsService;
            this.dialogService = dialogService;
            // The values go into fields, not properties, so the initial copy raises no
            // PropertyChanged and writes nothing back.
            bitrate = recorder.Bitrate;
            encoderValue = recorder.Encoder;
            framerate = recorder.FrameRate;
            resolution = recorder.Resolution;
            splitTime = recorder.SplitTimeMinutes;
            isEmbeddingAudio = recorder.IsEmbeddingAudio;
            isSmartEncoding = recorder.IsSmartEncoding;
            restartOnFailure = recorder.RestartOnFailure;
            reevaluateTagsOnSplit = recorder.ReevaluateTagsOnSplit;
            Encoders = recorder.Encoders;
            Resolutions = recorder.Resolutions;
            FrameRates = recorder.FrameRates;
            // Runs for every property change, including RecordingState, RecordingDuration and
            // IsRecording raised by recorder events. The recorder's setters compare values, so a
            // duration tick rewrites Bitrate 5000000 with no effect.
            PropertyChanged += (s, e) =>
            {
                recorder.Bitrate = Bitrate;
                recorder.Encoder = Encoder;
                recorder.FrameRate = FrameRate;
                recorder.Resolution = Resolution;
                recorder.SplitTimeMinutes = SplitTimeMinutes;
                recorder.IsEmbeddingAudio = IsEmbeddingAudio;
                recorder.IsSmartEncoding = IsSmartEncoding;
                recorder.RestartOnFailure = RestartOnFailure;
                recorder.ReevaluateTagsOnSplit = ReevaluateTagsOnSplit;
            };
            // Path is raised together with the state. A split changes the recorder's Path without
            // a state event, so a bound Path is not refreshed then.
            recorder.RecordingStateChanged += (s, state) =>
            {
                Set(ref recordingState, state, nameof(RecordingState));
                RaisePropertyChanged(nameof(IsRecording));
                RaisePropertyChanged(nameof(Path));
            };
            // Comes from the recorder's timer thread, so this Set raises PropertyChanged off the
            // UI thread.
            recorder.RecordingDurationChanged += (s, duration) => Set(ref recordingDuration, duration, nameof(RecordingDuration));
            // Re-raised with this view model as the sender; the path is passed on unchanged.
            recorder.FileCompleted += (s, path) => FileCompleted?.Invoke(this, path);
        }

        private void ShowError(string message)
        {
            // Without a dialog service the error is dropped.
            dialogService?.ShowDialog(message, "Recording", System.Windows.MessageBoxButton.OK);
        }
    }
}

using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.Recording;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Services;
using SymeBex;
using System;
using System.Text.Json.Serialization;
using System.Timers;
using System.Collections.Generic;

namespace DravaFen.Features.Grid
{
    public partial class MultiChannelRecorder : IRecorder
    {
        private readonly IGridModeTracker gridModeTracker;
        private readonly IEnumerable<SoldeNiaRecorder> recorders;
        private readonly PrecisionTimer timer;
        private string filename;
        private bool isRecording;
        /// <summary>
        /// Int rather than bool, presumably so that a split already in progress can be flagged and
        /// checked atomically.
        /// </summary>
        private int splitInProgress;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;

        public event EventHandler<bool>? IsRecordingChanged;

        public event EventHandler<string>? OnFileEvent;

        public event EventHandler<string>? SessionStarted;

        public event EventHandler? Splitting;

        public event EventHandler<RecordingStates>? RecordingStateChanged;

        public event EventHandler<TimeSpan>? RecordingDurationChanged;

        /// <summary>
        /// Splits the recording without giving a directory; SplitCore gets null.
        /// </summary>
        public void Split()
        {
            SplitCore(null);
        }

        public bool IsRecording => isRecording;

        /// <summary>
        /// Splits into the given directory.
        /// </summary>
        public void Split(string directory)
        {
            SplitCore(directory);
        }

        /// <summary>
        /// Stores the name only; it takes effect when the recording starts or splits.
        /// </summary>
        public void SetFilename(string filename)
        {
            this.filename = filename;
        }

        public RecordingStates RecordingState => recordingState;
        public string GetFilename() => filename;

        public TimeSpan RecordingDuration => recordingDuration;

        private void SplitCore(string directory)
        {
            throw new NotImplementedException("gap: issue 15");
        }
    }
}

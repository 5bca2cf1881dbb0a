/*
 * Drives one recording across a set of channel recorders as a single IRecorder. StartRecording
 * takes a snapshot of the recorders into started, points each at the directory and filename
 * template, and starts it. Split and StopRecording then act on that snapshot only. A one-second
 * PrecisionTimer reports the elapsed duration, and each channel's file start and completion are
 * raised again as OnFileEvent. State changes go through SetValue, which raises an event only when
 * a value actually changes.
 */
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
        /// <summary>
        /// The recorders started by the last StartRecording. It stays empty until then, so a stop
        /// or split before any start touches no channel.
        /// </summary>
        private SoldeNiaRecorder[] started = [];
        private readonly PrecisionTimer timer;
        private string filename;
        private bool isRecording;
        /// <summary>
        /// Holds 1 while a split runs and 0 otherwise. It is swapped atomically, so overlapping
        /// Split calls from different threads do not both proceed.
        /// </summary>
        private int splitInProgress;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;

        /// <summary>
        /// Records every channel at once while grid mode is active.
        /// </summary>
        public MultiChannelRecorder(IEnumerable<SoldeNiaRecorder> recorders, IGridModeTracker gridModeTracker)
        {
            this.recorders = recorders;
            this.gridModeTracker = gridModeTracker;
            timer = new PrecisionTimer(TimeSpan.FromSeconds(1));
            // Each tick passes on the elapsed time it reports. SetValue skips equal values, so
            // RecordingDurationChanged fires only when the duration moves.
            timer.Tick += (s, elapsed) => SetValue(ref recordingDuration, elapsed, RecordingDurationChanged);
            foreach (SoldeNiaRecorder recorder in recorders)
            {
                recorder.FileStarted += (s, path) => OnFileEvent?.Invoke(this, path);
                recorder.FileCompleted += (s, path) => OnFileEvent?.Invoke(this, path);
            }
        }

        public event EventHandler<bool>? IsRecordingChanged;

        public event EventHandler<string>? OnFileEvent;

        public event EventHandler<string>? SessionStarted;

        public event EventHandler? Splitting;

        public event EventHandler<RecordingStates>? RecordingStateChanged;

        public event EventHandler<TimeSpan>? RecordingDurationChanged;

        public void Split()
        {
            SplitCore(null);
        }

        public bool IsRecording => isRecording;

        public void Split(string directory)
        {
            SplitCore(directory);
        }

        public void SetFilename(string filename)
        {
            this.filename = filename;
        }

        public RecordingStates RecordingState => recordingState;
        public string GetFilename() => filename;

        public TimeSpan RecordingDuration => recordingDuration;

        /// <summary>
        /// Starts every channel's recording in the directory, each file named from the filename
        /// template set with SetFilename; outside grid mode nothing starts. Splits and the stop go to
        /// the channels started here.
        /// </summary>
        public void StartRecording(string directory)
        {
            // With no tracker, gridModeTracker?.IsActive is null, which is not equal to false, so
            // recording is allowed. Only a tracker that reports inactive, or a recording already
            // running, blocks the start.
            if (isRecording || gridModeTracker?.IsActive == false)
            {
                return;
            }
            // Assigning the snapshot here fixes which channels later splits and the stop address,
            // even if the recorders sequence would yield others later.
            foreach (SoldeNiaRecorder recorder in started = recorders.ToArray())
            {
                Prepare(recorder, directory);
                recorder.StartRecording();
            }
            timer.Start();
            SetValue(ref isRecording, true, IsRecordingChanged);
            SetValue(ref recordingState, RecordingStates.Recording, RecordingStateChanged);
            // SessionStarted fires after every channel has started and the state is set, and it
            // carries the directory passed in.
            SessionStarted?.Invoke(this, directory);
        }

        public void StopRecording()
        {
            if (!isRecording)
            {
                return;
            }
            // The timer stops first, so the duration is reset to zero below with no timer running.
            timer.Stop();
            foreach (SoldeNiaRecorder recorder in started)
            {
                recorder.StopRecording();
            }
            SetValue(ref isRecording, false, IsRecordingChanged);
            SetValue(ref recordingState, RecordingStates.Stopped, RecordingStateChanged);
            SetValue(ref recordingDuration, TimeSpan.Zero, RecordingDurationChanged);
        }

        /// <summary>
        /// Every channel goes on in a new file, in the new directory when one is given; a split asked
        /// for while one runs is dropped.
        /// </summary>
        private void SplitCore(string directory)
        {
            // Without a running recording there is nothing to split. Exchange sets the flag and
            // returns its old value, so a second caller that sees 1 returns at once.
            if (!isRecording || Interlocked.Exchange(ref splitInProgress, 1) == 1)
            {
                return;
            }
            try
            {
                Splitting?.Invoke(this, EventArgs.Empty);
                foreach (SoldeNiaRecorder recorder in started)
                {
                    Prepare(recorder, directory);
                    recorder.Split();
                }
            }
            finally
            {
                // The flag is cleared even if a channel's split throws; otherwise every later
                // split would be dropped.
                splitInProgress = 0;
            }
        }

        private void Prepare(SoldeNiaRecorder recorder, string directory)
        {
            // A null directory keeps each channel's current one, so Split() without an argument
            // goes on in the same place. A null filename likewise keeps the channel's own
            // template.
            if (directory != null)
            {
                recorder.Directory = new System.IO.DirectoryInfo(directory);
            }
            if (filename != null)
            {
                recorder.FilenameTemplate = filename;
            }
        }

        private void SetValue<T>(ref T field, T value, EventHandler<T> changed)
        {
            // Example: setting recordingState to Recording while it already is Recording raises no
            // RecordingStateChanged.
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                changed?.Invoke(this, value);
            }
        }
    }
}

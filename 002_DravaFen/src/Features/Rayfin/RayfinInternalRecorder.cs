/*
 * Drives recording on the camera itself: StartRecording asks the camera to record and
 * StopRecording asks it to stop, both through the RestHelper. While recording is started, a
 * one-shot timer set to one second keeps calling CheckRecordingAsync. Each check reads the
 * camera's recorder state, updates duration, encoder and resolution, and decides whether recording
 * is on or over. State changes are raised on the dispatcher for bindings and through
 * RecordingStateChanged for other listeners. isRecordingStarted is the shared flag that lets a
 * stop cut short a check already under way.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Shared.Dispatch;
using SymeBex.Enums;
using SymeBex.Extras;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinInternalRecorder : ObservableObject, IRecordingTimer
    {
        public event EventHandler<RecordingStates>? RecordingStateChanged;

        private readonly IDispatcher dispatcher;
        Timer recordingCheckTimer;
        bool isRecordingStarted = false;
        private readonly IEnumerable<IPreviewInput> inputs;
        private readonly RestHelper restHelper;
        private string encoderValue;
        /// <summary>
        /// Answers that reported no recording while the state wasn't yet Recording; the third one
        /// ends the attempt.
        /// </summary>
        int notRecordingCounter;
        private RecordingStates recordingState = RecordingStates.Stopped;
        Timer recordingTimer;
        string resolution;
        /// <summary>
        /// Unanswered asks in a row; any answer sets it back to 0.
        /// </summary>
        int responseCheckCounter;

        private TimeSpan recordingDuration;
        public IEnumerable<string> Encoders
        {
            get
            {
                // A new list on each read; the names are fixed here, not asked of the camera.
                return new List<string>()
                {
                    "Encoder 0",
                    "Encoder 1"
                };
            }
        }
        [JsonIgnore]
        public RecordingStates RecordingState
        {
            get { return recordingState; }
        }

        public string Encoder
        {
            get { return encoderValue; }
           
        }
        [JsonIgnore]
        public TimeSpan RecordingDuration
        {
            get { return recordingDuration; }

            set
            {
                if (value == recordingDuration) { return; }
                recordingDuration = value;
                // Raised only on a change; when a check sets it, this runs on the timer's
                // thread-pool thread.
                RecordingDurationChanged?.Invoke(this, value);
            }
        }
        public IEnumerable<string> QualityPresets
        {
            get
            {
                return new List<string>()
                {
                    "Very High",
                    "High",
                    "Medium",
                    "Low",
                    "Very Low",
                };
            }
        }
        public event EventHandler<TimeSpan>? RecordingDurationChanged;
        [JsonIgnore]
        public IEnumerable<IPreviewInput> Inputs { get { return inputs; } }
        public string Resolution => resolution;

        /// <summary>
        /// Records on the camera; its state and duration are asked of the camera every second while it records.
        /// </summary>
        public RayfinInternalRecorder(RestHelper restHelper, IEnumerable<IPreviewInput> inputs, IDispatcher dispatcher)
        {
            this.restHelper = restHelper;
            this.inputs = inputs;
            this.dispatcher = dispatcher;
            // With AutoReset false the timer fires once per Start, and each check restarts it only
            // when it ends, so a slow answer delays the next ask instead of stacking asks.
            recordingCheckTimer = new Timer(1000) { AutoReset = false };
            recordingCheckTimer.Elapsed += async (s, e) => await CheckRecordingAsync();
        }

        public async void StartRecording()
        {
            // A second start while one is under way does nothing.
            if (isRecordingStarted)
            {
                return;
            }

            isRecordingStarted = true;
            notRecordingCounter = 0;
            responseCheckCounter = 0;
            // Counters and duration reset before the request, so the checks of this recording
            // start from zero.
            RecordingDuration = TimeSpan.Zero;
            if (await restHelper.StartRecordingAsync())
            {
                recordingCheckTimer.Start();
            }
            else
            {
                // A refused start clears the flag so StartRecording can be tried again; the state
                // stays as it was.
                isRecordingStarted = false;
            }
        }

        public async void StopRecording()
        {
            // Cleared first, so a check whose request is still out returns without touching state
            // or restarting the timer.
            isRecordingStarted = false;
            recordingCheckTimer.Stop();
            await restHelper.StopRecordingAsync();
            SetRecordingState(RecordingStates.Stopped);
        }

        /// <summary>
        /// The camera's recorder as it reports it. Recording is over when the camera hasn't started within three
        /// asks, says it has stopped, or leaves three asks unanswered.
        /// </summary>
        private async Task CheckRecordingAsync()
        {
            RayfinState recorder = await restHelper.GetRecordingAsync();
            // The flag is read after the await because StopRecording may have run during the
            // request.
            if (!isRecordingStarted)
            {
                return;
            }

            bool isRecording = false;
            if (recorder != null)
            {
                responseCheckCounter = 0;
                recorder.TryGet("IsRecording", out isRecording);
                recorder.TryGet("Encoder", out encoderValue);
                recorder.TryGet("Resolution", out resolution);
                // Whole seconds only: 12.7 s shows as 00:00:12.
                if (recorder.TryGet("RecordingDuration", out double seconds))
                {
                    RecordingDuration = TimeSpan.FromSeconds(Math.Floor(seconds));
                }
            }

            // Three unanswered asks in a row end recording. An answer without recording ends it at
            // once if the state was Recording, meaning the camera stopped; otherwise it ends on
            // the third such answer, meaning recording never started.
            if (isRecording)
            {
                SetRecordingState(RecordingStates.Recording);
            }
            else if (recorder == null ? ++responseCheckCounter >= 3 : recordingState == RecordingStates.Recording || ++notRecordingCounter >= 3)
            {
                isRecordingStarted = false;
                SetRecordingState(RecordingStates.Stopped);
                return;
            }

            // Restarted only while recording goes on, which gives one ask per second plus the time
            // each request takes.
            recordingCheckTimer.Start();
        }

        private void SetRecordingState(RecordingStates state)
        {
            if (state != recordingState)
            {
                recordingState = state;
                // PropertyChanged goes through the dispatcher, but RecordingStateChanged is raised
                // on the calling thread, which after a check is the timer's thread.
                dispatcher.Invoke(() => RaisePropertyChanged(nameof(RecordingState)));
                RecordingStateChanged?.Invoke(this, state);
            }
        }
    }
}

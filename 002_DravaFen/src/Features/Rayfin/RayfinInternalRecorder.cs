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
        Timer isRecordingTimer;
        bool isRecordingStarted = false;
        private readonly IEnumerable<IPreviewInput> inputs;
        private readonly RestHelper restHelper;
        private string encoderValue;
        int isRecordingCounter;
        private RecordingStates recordingState = RecordingStates.Stopped;
        Timer recordingTimer;
        string resolution;
        int responseCheckCounter;

        private TimeSpan recordingDuration;
        /// <summary>
        /// A new list on every read, so callers cannot change the stored choices.
        /// </summary>
        public IEnumerable<string> Encoders
        {
            get
            {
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

        /// <summary>
        /// Read only; no setter is shown.
        /// </summary>
        public string Encoder
        {
            get { return encoderValue; }
           
        }
        [JsonIgnore]
        public TimeSpan RecordingDuration
        {
            get { return recordingDuration; }

            // Raises RecordingDurationChanged only on a real change, so the same value is not sent
            // again on each tick.
            set
            {
                if (value == recordingDuration) { return; }
                recordingDuration = value;
                RecordingDurationChanged?.Invoke(this, value);
            }
        }
        /// <summary>
        /// Ordered from highest to lowest quality; a new list on every read.
        /// </summary>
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

        public void StartRecording()
        {
            throw new NotImplementedException("gap: issue 19");
        }

        public void StopRecording()
        {
            throw new NotImplementedException("gap: issue 19");
        }
    }
}

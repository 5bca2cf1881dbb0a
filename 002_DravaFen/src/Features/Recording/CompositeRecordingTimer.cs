/*
 * Presents several recording timers as one, whose duration is recomputed from all of them each
 * time any one of them changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;

namespace DravaFen.Features.Recording
{
    public class CompositeRecordingTimer : ObservableObject, SymeBex.Interfaces.IRecordingTimer
    {
        private TimeSpan recordingDuration;
        public TimeSpan RecordingDuration => recordingDuration;
        public event EventHandler<TimeSpan> RecordingDurationChanged;

        /// <summary>
        /// Shows the longest duration of the timers, as each of them changes.
        /// </summary>
        public CompositeRecordingTimer(IEnumerable<SymeBex.Interfaces.IRecordingTimer> timers)
        {
            var all = timers.ToList();
            foreach (var timer in all)
            {
                timer.RecordingDurationChanged += (s, e) =>
                {
                    // Max would throw on an empty list, but with no timers no handler is ever
                    // attached. E.g. timers at 2 and 5 minutes give 5; when the first reaches 3,
                    // Set sees no change and nothing is raised.
                    if (Set(ref recordingDuration, all.Max(t => t.RecordingDuration), nameof(RecordingDuration)))
                    {
                        RecordingDurationChanged?.Invoke(this, recordingDuration);
                    }
                };
            }
        }
    }
}

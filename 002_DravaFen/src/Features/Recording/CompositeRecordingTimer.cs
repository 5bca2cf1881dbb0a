using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// Recording timer that exposes one duration and raises RecordingDurationChanged when it
    /// changes.
    /// </summary>
    public class CompositeRecordingTimer : ObservableObject, SymeBex.Interfaces.IRecordingTimer
    {
        private TimeSpan recordingDuration;
        public TimeSpan RecordingDuration => recordingDuration;
        public event EventHandler<TimeSpan> RecordingDurationChanged;
    }
}

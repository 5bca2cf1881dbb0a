/*
 * Turns the live state of preview inputs, recording selections, RDI services and recorders into a
 * few flags that views can bind to on one object. The constructor subscribes to each source's
 * change event, and every event reruns Update. Update reads all the sources again, recomputes
 * every flag and raises a single change notification for all of them. The sequences are kept and
 * enumerated again on each update, so the flags show what the sources report at that moment.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Services;
using System.Collections.Generic;

namespace DravaFen.Features.Grid
{
    public class GlobalStateListener : ObservableObject
    {
        private readonly IEnumerable<PreviewVM> previewVMs;
        private readonly IEnumerable<RecordingSelectionService> rayfinRecordings;
        private readonly IEnumerable<RDIService> rdiServices;
        private readonly IEnumerable<IRecorder> recorders;

        /// <summary>
        /// The flags follow the previews, recordings, RDI services and recorders as they change.
        /// </summary>
        public GlobalStateListener(IEnumerable<PreviewVM> previewVMs, IEnumerable<RecordingSelectionService> rayfinRecordings, IEnumerable<RDIService> rdiServices, IEnumerable<IRecorder> recorders)
        {
            this.previewVMs = previewVMs;
            this.rayfinRecordings = rayfinRecordings;
            this.rdiServices = rdiServices;
            this.recorders = recorders;
            foreach (PreviewVM preview in previewVMs)
            {
                preview.IsStartedChanged += (s, e) => Update();
            }
            foreach (RecordingSelectionService recording in rayfinRecordings)
            {
                recording.RecordingStateChanged += (s, e) => Update();
            }
            foreach (RDIService rdi in rdiServices)
            {
                rdi.IsRDIingChanged += (s, e) => Update();
            }
            foreach (IRecorder recorder in recorders)
            {
                recorder.IsRecordingChanged += (s, e) => Update();
            }
            // Computes the flags once up front, because none of the events may fire before a view
            // first reads them.
            Update();
        }

        public bool IsAnyRDIStarted { get; private set; }
        public int NumberOfStartedInputs { get; private set; }
        public bool IsAnyRecordingStarted { get; private set; }
        public bool IsAnyTopsideRecordingStarted { get; private set; }
        public bool IsAnyTopsideRDIStarted { get; private set; }
        public bool IsAnyPreviewStarted { get; private set; }

        private void Update()
        {
            NumberOfStartedInputs = previewVMs.Count(preview => preview.IsStarted);
            IsAnyPreviewStarted = NumberOfStartedInputs > 0;
            // Topside covers the IRecorder instances only, while IsAnyRecordingStarted also counts
            // selection services whose state is Recording. Example: no recorder recording but one
            // selection in Recording gives Topside false and Any true.
            IsAnyTopsideRecordingStarted = recorders.Any(recorder => recorder.IsRecording);
            IsAnyRecordingStarted = IsAnyTopsideRecordingStarted || rayfinRecordings.Any(recording => recording.RecordingState == RecordingStates.Recording);
            // A service counts as topside RDI only while it is RDIing and not internal;
            // IsAnyRDIStarted counts the internal ones too.
            IsAnyTopsideRDIStarted = rdiServices.Any(rdi => rdi.IsRDIing && !rdi.IsInternalRDI);
            IsAnyRDIStarted = rdiServices.Any(rdi => rdi.IsRDIing);
            // An empty property name tells WPF bindings to re-read every property, because all six
            // flags may have changed at once.
            RaisePropertyChanged(string.Empty);
        }
    }
}

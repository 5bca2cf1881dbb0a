using GalaSoft.MvvmLight;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Services;
using System.Collections.Generic;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Gathers state across previews, recordings, RDI services and recorders into flags the UI can
    /// bind to.
    /// </summary>
    public class GlobalStateListener : ObservableObject
    {
        private readonly IEnumerable<PreviewVM> previewVMs;
        private readonly IEnumerable<RecordingSelectionService> rayfinRecordings;
        private readonly IEnumerable<RDIService> rdiServices;
        private readonly IEnumerable<IRecorder> recorders;

        /// <summary>
        /// These values are read only and are derived from the injected collections.
        /// </summary>
        public bool IsAnyRDIStarted { get; }
        public int NumberOfStartedInputs { get; }
        public bool IsAnyRecordingStarted { get; }
        public bool IsAnyTopsideRecordingStarted { get; }
        public bool IsAnyTopsideRDIStarted { get; }
        public bool IsAnyPreviewStarted { get; }
    }
}

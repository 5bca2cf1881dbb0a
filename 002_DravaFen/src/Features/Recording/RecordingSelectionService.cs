using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using System;
using System.IO;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// Selects between the topside recorder and the Rayfin internal recorder, tracking state and
    /// duration for the view.
    /// </summary>
    public class RecordingSelectionService : ObservableObject
    {
        private readonly IDialogService dialogService;
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// A function rather than a fixed folder, so the recording directory is read each time it
        /// is called.
        /// </summary>
        private readonly Func<DirectoryInfo> recordingDirectory;
        private readonly SoldeNiaRecorder topsideRecorder;
        private TimeSpan recordingDuration;
        public event EventHandler<RecordingStates> RecordingStateChanged;
        private RecordingStates recordingState;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;
        /// <summary>
        /// Tells which recorder UseRayfin currently points at.
        /// </summary>
        private bool useRayfin;

        [JsonIgnore]
        public RelayCommand StopCmd { get; }

        public TimeSpan RecordingDuration => recordingDuration;

        public RayfinInternalRecorder RayfinInternalRecorder { get; }

        public bool UseRayfin => useRayfin;

        [JsonIgnore]
        public RelayCommand StartCmd { get; }

        [JsonIgnore]
        public RecordingStates RecordingState => recordingState;
    }
}

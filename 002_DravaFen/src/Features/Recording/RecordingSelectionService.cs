/*
 * Sends recording start and stop to one of two recorders, the topside SoldeNiaRecorder or the
 * camera's internal recorder, as UseRayfin selects. UseRayfin is read anew by each command, so a
 * stop goes to whichever recorder is selected at that moment. The constructor subscribes to the
 * state and duration events of both recorders, the internal one only when it is given. So
 * whichever recorder reports last sets RecordingState and RecordingDuration. These two are set
 * through the dispatcher, while RecordingStateChanged is raised directly on the thread the
 * recorder reported from.
 */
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
    public class RecordingSelectionService : ObservableObject
    {
        private readonly IDialogService dialogService;
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Called at each topside start, so the directory current at that moment is used, not the
        /// one known at construction.
        /// </summary>
        private readonly Func<DirectoryInfo> recordingDirectory;
        private readonly SoldeNiaRecorder topsideRecorder;
        private TimeSpan recordingDuration;
        public event EventHandler<RecordingStates> RecordingStateChanged;
        private RecordingStates recordingState;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;
        private bool useRayfin;

        public RecordingSelectionService(SoldeNiaRecorder topsideRecorder, RayfinInternalRecorder rayfinInternalRecorder, Func<DirectoryInfo> recordingDirectory, IDispatcher dispatcher, IDialogService dialogService)
        {
            this.topsideRecorder = topsideRecorder;
            RayfinInternalRecorder = rayfinInternalRecorder;
            this.recordingDirectory = recordingDirectory;
            this.dispatcher = dispatcher;
            this.dialogService = dialogService;
            topsideRecorder.RecordingStateChanged += Recorder_RecordingStateChanged;
            topsideRecorder.RecordingDurationChanged += Recorder_RecordingDurationChanged;
            // With UseRayfin set, both commands call RayfinInternalRecorder, so that choice needs
            // the internal recorder to be given.
            if (rayfinInternalRecorder is not null)
            {
                rayfinInternalRecorder.RecordingStateChanged += Recorder_RecordingStateChanged;
                rayfinInternalRecorder.RecordingDurationChanged += Recorder_RecordingDurationChanged;
            }
        }

        /// <summary>
        /// Stops the recorder that was chosen before.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() =>
        {
            // Unlike StartCmd, this command does not catch exceptions from StopRecording.
            if (UseRayfin)
            {
                RayfinInternalRecorder.StopRecording();
            }
            else
            {
                topsideRecorder.StopRecording();
            }
        });

        public TimeSpan RecordingDuration => recordingDuration;

        public RayfinInternalRecorder RayfinInternalRecorder { get; }

        public bool UseRayfin { get => useRayfin; set => Set(ref useRayfin, value); }

        /// <summary>
        /// Starts the camera's recorder, or the topside one in the recording directory; a failure is shown.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ??= new RelayCommand(() =>
        {
            try
            {
                if (UseRayfin)
                {
                    RayfinInternalRecorder.StartRecording();
                }
                else
                {
                    // The topside recorder's Directory is replaced just before each start, so the
                    // new file goes into the folder that the function returns now.
                    topsideRecorder.Directory = recordingDirectory();
                    topsideRecorder.StartRecording();
                }
            }
            catch (Exception e)
            {
                // Only the exception's message reaches the user; the exception itself goes no
                // further.
                ShowError(e.Message);
            }
        });

        private void ShowError(string message)
        {
            // Without a dialog service the error is dropped.
            dialogService?.ShowDialog(message, "Recording", System.Windows.MessageBoxButton.OK);
        }

        private void Recorder_RecordingStateChanged(object sender, RecordingStates state)
        {
            // Set, and the PropertyChanged it raises, run through the dispatcher whatever thread
            // the recorder reported from.
            dispatcher.Invoke(() => Set(ref recordingState, state, nameof(RecordingState)));
            RecordingStateChanged?.Invoke(this, state);
        }

        private void Recorder_RecordingDurationChanged(object sender, TimeSpan duration)
        {
            // The sender is not checked, so a tick from either recorder overwrites the duration.
            dispatcher.Invoke(() => Set(ref recordingDuration, duration, nameof(RecordingDuration)));
        }

        [JsonIgnore]
        public RecordingStates RecordingState => recordingState;
    }
}

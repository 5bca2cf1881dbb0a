/*
 * Exposes the synced recording to the grid view. The start and stop commands call the
 * SyncRecordingService, and its state, duration and error events are mirrored into bindable
 * properties on the dispatcher. SplitTimeMinutes and ReevaluateTags are kept as settings and
 * passed through to the service when one is present. Directory changes are raised again from this
 * object as DirectorySet.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.Recording;
using System;
using System.IO;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Grid
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GridRecordingVM : ObservableObject, ISetting, IId
    {
        private readonly IDialogService dialogService;
        private readonly IDispatcher dispatcher;
        private readonly Func<SoldeNiaRecorder, int> getChannelNumber;
        private readonly IGridModeTracker gridModeTracker;
        private readonly SyncRecordingService syncRecordingService;
        private bool isRecording;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private bool reevaluateTags;
        private int splitTimeMinutes;
        private RelayCommand startCmd;
        private RelayCommand startRDICmd;
        private RelayCommand stopCmd;
        private RelayCommand stopRDICmd;
        private RelayCommand takeFramegrabsCmd;

        /// <summary>
        /// Used for settings read from JSON. It has no service, commands or dialog, which is why
        /// the setters and ShowError check for null.
        /// </summary>
        [JsonConstructor]
        public GridRecordingVM()
        {
        }

        /// <summary>
        /// Starts and stops the synced recording, and shows its state and duration as they change.
        /// </summary>
        public GridRecordingVM(SyncRecordingService syncRecordingService, IDialogService dialogService, IDispatcher dispatcher)
        {
            this.syncRecordingService = syncRecordingService;
            this.dialogService = dialogService;
            this.dispatcher = dispatcher;
            startCmd = new RelayCommand(syncRecordingService.StartRecording);
            stopCmd = new RelayCommand(syncRecordingService.StopRecording);
            // Each update runs through dispatcher.Invoke, so the bound properties change on the
            // dispatcher's thread. IsRecording is read back from the service, not derived from the
            // state passed in.
            syncRecordingService.RecordingStateChanged += (s, state) => dispatcher.Invoke(() =>
            {
                Set(nameof(RecordingState), ref recordingState, state);
                Set(nameof(IsRecording), ref isRecording, syncRecordingService.IsRecording);
            });
            syncRecordingService.RecordingDurationChanged += (s, duration) => dispatcher.Invoke(() => Set(nameof(RecordingDuration), ref recordingDuration, duration));
            // This one is not marshalled, so DirectorySet subscribers run on whatever thread the
            // service raises it from.
            syncRecordingService.DirectorySet += (s, directory) => DirectorySet?.Invoke(this, directory);
            // Errors appear as a modal dialog titled Recording with a single OK button.
            syncRecordingService.RecordingError += (s, message) => dispatcher.Invoke(() => ShowError(message));
        }

        [JsonIgnore]
        public bool IsRecording => isRecording;

        [JsonIgnore]
        public TimeSpan RecordingDuration => recordingDuration;

        public int SplitTimeMinutes
        {
            get => splitTimeMinutes;
            set
            {
                // The value is stored even without a service, so an instance built from JSON keeps
                // it as a setting.
                Set(ref splitTimeMinutes, value);
                if (syncRecordingService != null)
                {
                    syncRecordingService.SplitTimeMinutes = value;
                }
            }
        }

        [JsonIgnore]
        public RelayCommand? StopCmd => stopCmd;

        [JsonIgnore]
        public RelayCommand? StartCmd => startCmd;

        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public RecordingStates RecordingState => recordingState;
        public bool ReevaluateTags
        {
            get => reevaluateTags;
            set
            {
                Set(ref reevaluateTags, value);
                if (syncRecordingService != null)
                {
                    syncRecordingService.ReevaluateTags = value;
                }
            }
        }

        public event EventHandler<DirectoryInfo>? DirectorySet;

        private void ShowError(string message)
        {
            dialogService?.ShowDialog(message, "Recording", System.Windows.MessageBoxButton.OK);
        }
    }
}

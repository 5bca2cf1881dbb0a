using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Recording;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Stills;
using DravaFen.ViewModels;
using SymeBex.DVR.ViewModels;
using SymeBex.FenreRia.Services;
using System;
using System.Text.Json.Serialization;
using System.Windows.Media.Imaging;

namespace DravaFen.MediaCaptureWizard
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MediaCaptureService : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// Used to marshal updates from background capture work onto the UI thread.
        /// </summary>
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Resolved lazily through a factory, so global settings are read at call time rather than
        /// captured at construction.
        /// </summary>
        private readonly Func<GlobalSettingsVM> globalSettings;
        private readonly ForegroundWindowService windowGrabber;

        private BitmapImage? dataThumbnail;
        private IDialogService? dialog;
        /// <summary>
        /// Zero until assigned; Id is the primary key when this setting is stored.
        /// </summary>
        private int id = 0;
        private string? latestPictureFile;
        private BitmapImage? latestPictureThumbnail;
        private string? latestRecordingFile;
        private BitmapImage? latestRecordingThumbnail;
        private string? mediaCaptureDirectory;
        private string? mediaFilename;
        private RelayCommand<string>? openFileCmd;
        private RelayCommand? resetMediaWizardCmd;
        private RelayCommand<string>? reviewInternalMediaCmd;
        private RelayCommand? reviewMediaCmd;
        private RelayCommand? selectDirectoryCmd;
        /// <summary>
        /// The wizard starts hidden and only shows when something sets this flag.
        /// </summary>
        private bool showMediaCaptureWizard = false;
        public PictureSourceSelectionService PictureSourceSelectionService { get; }
        public PicturePathVM PicturePathVM { get; }
        /// <summary>
        /// JsonIgnore marks runtime services and view state, which are rebuilt on load rather than
        /// saved with the setting.
        /// </summary>
        [JsonIgnore] public BlackboxService? BlackboxService { get; set; }
        [JsonIgnore] public string? LatestPictureFile => latestPictureFile;
        [JsonIgnore] public RayfinControlVM? RayfinControlVM { get; private set; }
        [PrimaryKey] public int Id { get => id; set => id = value; }
        /// <summary>
        /// Not ignored, so the path source is written with the saved media capture settings.
        /// </summary>
        public SCIPathSourceVM? PathSourceVM { get; set; }
        [JsonIgnore] public SoldeNiaRecorderVM? SoldeNiaRecordingVM { get; private set; }
        [JsonIgnore] public TransitionerService? MediaCaptureTransitionerService { get; set; }
        public string? MediaFilename => mediaFilename;
        [JsonIgnore] public string? LatestRecordingFile => latestRecordingFile;
        [JsonIgnore] public BitmapImage? LatestPictureThumbnail => latestPictureThumbnail;
        [JsonIgnore] public PictureTakingVM PictureTakingVM { get; }
        [JsonIgnore] public AudioRecordingService? AudioRecordingService { get; set; }
        [JsonIgnore] public BitmapImage? LatestRecordingThumbnail => latestRecordingThumbnail;
        [JsonIgnore] public PictureSavingService PictureSavingService { get; }
        /// <summary>
        /// Serialized, so wizard visibility survives a settings save and reload.
        /// </summary>
        public bool ShowMediaCaptureWizard => showMediaCaptureWizard;
        [JsonIgnore] public IDialogService? Dialog => dialog;
        public HotKeyService HotKeyService { get; }
        [JsonIgnore] public RelayCommand<string> ReviewInternalMediaCmd { get; }
        public RDIVM RDIVM { get; }
        [JsonIgnore] public RelayCommand<string> OpenFileCmd { get; }
        [JsonIgnore] public RelayCommand ReviewMediaCmd { get; }
        [JsonIgnore] public RelayCommand ResetMediaWizardCmd { get; }
        [JsonIgnore] public BitmapImage? DataThumbnail => dataThumbnail;
    }
}

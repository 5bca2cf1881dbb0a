/*
 * Backs the media capture wizard. It holds the picture, framegrab and recording services and
 * tracks the latest picture and recording so the wizard can show and open them. The second
 * constructor subscribes to PictureSaved, FramegrabRDITaken and FileCompleted. Each saved path
 * goes through ShowLatestPicture or ShowLatestRecording, which store it and pass it to
 * ShowLatestMedia to record its folder and file name. Pictures also get a thumbnail built through
 * the dispatcher. The review commands open files or folders through one MediaReviewService, and
 * ResetMediaWizardCmd clears the latest media. Properties marked JsonIgnore stay out of the stored
 * setting.
 */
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
using DravaFen.Features.MediaCaptureWizard;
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
        private readonly IDispatcher dispatcher;
        private readonly Func<GlobalSettingsVM> globalSettings;
        private readonly ForegroundWindowService windowGrabber;

        private BitmapImage? dataThumbnail;
        private IDialogService? dialog;
        private int id = 0;
        private string? latestPictureFile;
        private BitmapImage? latestPictureThumbnail;
        private string? latestRecordingFile;
        private BitmapImage? latestRecordingThumbnail;
        /// <summary>
        /// Holds the folder of the latest media or the folder the user chose, whichever came last.
        /// It is null until either happens, and while it is null ReviewMediaCmd cannot execute.
        /// </summary>
        private string? mediaCaptureDirectory;
        private string? mediaFilename;
        private RelayCommand<string>? openFileCmd;
        private RelayCommand? resetMediaWizardCmd;
        private RelayCommand<string>? reviewInternalMediaCmd;
        private RelayCommand? reviewMediaCmd;
        private RelayCommand? selectDirectoryCmd;
        private bool showMediaCaptureWizard = false;
        public PictureSourceSelectionService PictureSourceSelectionService { get; }
        public PicturePathVM PicturePathVM { get; }
        [JsonIgnore] public BlackboxService? BlackboxService { get; set; }
        [JsonIgnore] public string? LatestPictureFile => latestPictureFile;
        [JsonIgnore] public RayfinControlVM? RayfinControlVM { get; private set; }
        [PrimaryKey] public int Id { get => id; set => id = value; }
        public SCIPathSourceVM? PathSourceVM { get; set; }
        [JsonIgnore] public SoldeNiaRecorderVM? SoldeNiaRecordingVM { get; private set; }
        [JsonIgnore] public TransitionerService? MediaCaptureTransitionerService { get; set; }
        public string? MediaFilename { get => mediaFilename; set => Set(ref mediaFilename, value); }
        [JsonIgnore] public string? LatestRecordingFile => latestRecordingFile;
        [JsonIgnore] public BitmapImage? LatestPictureThumbnail => latestPictureThumbnail;
        [JsonIgnore] public PictureTakingVM PictureTakingVM { get; }
        [JsonIgnore] public AudioRecordingService? AudioRecordingService { get; set; }
        [JsonIgnore] public BitmapImage? LatestRecordingThumbnail => latestRecordingThumbnail;
        [JsonIgnore] public PictureSavingService PictureSavingService { get; }
        public bool ShowMediaCaptureWizard { get => showMediaCaptureWizard; set => Set(ref showMediaCaptureWizard, value); }
        [JsonIgnore] public IDialogService? Dialog => dialog;
        public HotKeyService HotKeyService { get; }
        /// <summary>
        /// Opens the camera's media at the address or folder it is given.
        /// </summary>
        [JsonIgnore] public RelayCommand<string> ReviewInternalMediaCmd => reviewInternalMediaCmd ??= new RelayCommand<string>(location => mediaReviewService.Review(location));
        public RDIVM RDIVM { get; }
        [JsonIgnore] public RelayCommand<string> OpenFileCmd => openFileCmd ??= new RelayCommand<string>(file => mediaReviewService.Review(file));
        /// <summary>
        /// Opens the folder of the latest picture or recording.
        /// </summary>
        [JsonIgnore] public RelayCommand ReviewMediaCmd => reviewMediaCmd ??= new RelayCommand(() => mediaReviewService.Review(mediaCaptureDirectory), () => mediaCaptureDirectory is not null);
        /// <summary>
        /// Forgets the latest media, so the wizard starts empty.
        /// </summary>
        [JsonIgnore] public RelayCommand ResetMediaWizardCmd => resetMediaWizardCmd ??= new RelayCommand(() =>
        {
            // Only the latest files and thumbnails are cleared. mediaCaptureDirectory and
            // MediaFilename keep their values, so ReviewMediaCmd can still open the last folder.
            latestPictureFile = latestRecordingFile = null;
            latestPictureThumbnail = latestRecordingThumbnail = null;
            // An empty property name tells bindings that every property may have changed, which
            // covers the four read-only properties just cleared.
            RaisePropertyChanged(string.Empty);
        });
        [JsonIgnore] public RelayCommand SelectDirectoryCmd => selectDirectoryCmd ??= new RelayCommand(() =>
        {
            // The { } pattern matches only a non-null result, so a null result from the dialog
            // leaves the folder as it was.
            if (PathService.FolderBrowserDialog() is { } folder)
            {
                mediaCaptureDirectory = folder;
                // The picture path view model is given the chosen folder as its base directory as
                // well.
                PicturePathVM.BaseDirectory = new System.IO.DirectoryInfo(folder);
            }
        });
        [JsonIgnore] public BitmapImage? DataThumbnail => dataThumbnail;

        /// <summary>
        /// Shared by the three review commands.
        /// </summary>
        private readonly MediaReviewService mediaReviewService = new();

        [JsonConstructor]
        public MediaCaptureService()
        {
        }

        /// <summary>
        /// Shows each picture and recording as it is saved.
        /// </summary>
        public MediaCaptureService(PictureSourceSelectionService pictureSourceSelectionService, PicturePathVM picturePathVM, PictureTakingVM pictureTakingVM, PictureSavingService pictureSavingService, RDIVM rdiVM, HotKeyService hotKeyService, SoldeNiaRecorderVM soldeNiaRecordingVM, IDispatcher dispatcher, IDialogService dialog)
        {
            PictureSourceSelectionService = pictureSourceSelectionService;
            PicturePathVM = picturePathVM;
            PictureTakingVM = pictureTakingVM;
            PictureSavingService = pictureSavingService;
            RDIVM = rdiVM;
            HotKeyService = hotKeyService;
            SoldeNiaRecordingVM = soldeNiaRecordingVM;
            this.dispatcher = dispatcher;
            this.dialog = dialog;
            // Pictures from PictureTakingVM and framegrabs from RDIVM take the same path. The
            // framegrab handler passes the tuple's Item2 on as the path.
            pictureTakingVM.PictureSaved += (s, e) => ShowLatestPicture(e.SavedFile.FullName);
            rdiVM.FramegrabRDITaken += (s, still) => ShowLatestPicture(still.Item2);
            soldeNiaRecordingVM.FileCompleted += (s, path) => ShowLatestRecording(path);
        }

        /// <summary>
        /// Opens the wizard.
        /// </summary>
        public void LaunchWizard()
        {
            ShowMediaCaptureWizard = true;
        }

        private void ShowLatestPicture(string path)
        {
            latestPictureFile = path;
            ShowLatestMedia(path, nameof(LatestPictureFile));
            // The thumbnail is built and announced through the dispatcher. The path and file name
            // notifications above are raised on whichever thread raised the save event.
            dispatcher.Invoke(() =>
            {
                latestPictureThumbnail = Thumbnail(path);
                RaisePropertyChanged(nameof(LatestPictureThumbnail));
            });
        }

        private void ShowLatestRecording(string path)
        {
            latestRecordingFile = path;
            // Recordings get no thumbnail here. In this class, LatestRecordingThumbnail is only
            // ever assigned null, by ResetMediaWizardCmd.
            ShowLatestMedia(path, nameof(LatestRecordingFile));
        }

        private void ShowLatestMedia(string path, string propertyName)
        {
            // The full path is split in two: C:/Media/dive1/still.png gives the folder
            // C:/Media/dive1 and the name still.png.
            mediaCaptureDirectory = System.IO.Path.GetDirectoryName(path);
            MediaFilename = System.IO.Path.GetFileName(path);
            RaisePropertyChanged(propertyName);
        }

        private static BitmapImage Thumbnail(string path)
        {
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole file during EndInit, so the image holds no handle to the file
            // afterwards. DecodePixelWidth decodes straight to 160 pixels wide, with the height
            // scaled to keep the aspect ratio.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelWidth = 160;
            image.UriSource = new Uri(path);
            image.EndInit();
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // built it.
            image.Freeze();
            return image;
        }
    }
}

/*
 * Holds the grid's media folder, directory template and filename template as the user edits them,
 * and previews the folder and file names that recordings and stills would get. Edits go through
 * SetEdited, which marks IsRefreshRequired. Apply pushes the templates, and the folder when it
 * differs, into GridPathSourceService. Update then recomputes the preview and clears the mark. A
 * base directory change reported by the service is copied back in and previewed at once, and saved
 * settings arrive through ApplySettingsAsync, which sets the values and applies them.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.TagBox;
using SoldeNia.WPF.Shared.Toasts;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using SymeBex.FenreRia.Services;
using SymeBex.SubCUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Grid
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GridPathSourceVM : ObservableObject, ISetting, IId, IDataErrorInfo
    {
        /// <summary>
        /// Default name: the timestamp placeholders, then "@", then the channel name placeholder.
        /// </summary>
        private const string DefaultFilenameTemplate = "${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}@${channelname}";

        private readonly DefinedDataRepo definedDataRepo;
        private readonly IDialogService dialog;
        private readonly IDispatcher dispatcher;
        private readonly IEnumerable<RayfinService> rayfinServices;
        private readonly GridPathSourceService service;
        private readonly IToasterService toasterService;
        private readonly ForegroundWindowService windowGrabber;
        private RelayCommand applyCmd;
        private DirectoryInfo? baseDirectory;
        private string directoryTemplate;
        private bool isRefreshRequired;
        private string mediaFilenameTemplate;
        private string recordingdirectory;
        private string recordingfilename;
        private RelayCommand reviewMediaCmd;
        private RelayCommand selectDirectoryCmd;
        private string stilldirectory;
        private string stillfilename;
        private RelayCommand updateCmd;

        /// <summary>
        /// Used for settings read from JSON. Such an instance has no service and null commands;
        /// ApplySettingsAsync reads only its folder and templates.
        /// </summary>
        [JsonConstructor]
        public GridPathSourceVM()
        {
        }

        /// <summary>
        /// The grid's media folder and templates as the user edits them; Apply hands them to the
        /// grid's path source, which starts with the default templates.
        /// </summary>
        public GridPathSourceVM(GridPathSourceService service)
        {
            this.service = service;
            directoryTemplate = string.Empty;
            mediaFilenameTemplate = DefaultFilenameTemplate;
            selectDirectoryCmd = new RelayCommand(SelectDirectory);
            applyCmd = new RelayCommand(Apply);
            updateCmd = new RelayCommand(Update);
            // Review is enabled only while the previewed recording directory exists on disk.
            reviewMediaCmd = new RelayCommand(() => new DravaFen.Features.MediaCaptureWizard.MediaReviewService().Review(recordingdirectory), () => Directory.Exists(recordingdirectory));
            service.BaseDirectoryChanged += Service_BaseDirectoryChanged;
            // Applying at once hands the default templates to the service and fills the preview,
            // so the bound names are not null when first shown.
            Apply();
        }

        public string FilenameTemplate { get => mediaFilenameTemplate; set => SetEdited(ref mediaFilenameTemplate, value); }

        public string DirectoryTemplate { get => directoryTemplate; set => SetEdited(ref directoryTemplate, value); }
        public string RecordingDirectory => recordingdirectory;

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd => selectDirectoryCmd;

        [JsonIgnore]
        public RelayCommand ApplyCmd => applyCmd;

        public RelayCommand UpdateCmd => updateCmd;

        /// <summary>
        /// An empty string for every column means IDataErrorInfo reports no validation error.
        /// </summary>
        public string this[string columnName] => string.Empty;

        public string RecordingFilename => recordingfilename;

        [JsonIgnore]
        public RelayCommand ReviewMediaCmd => reviewMediaCmd;

        public string Error { get; }

        [JsonIgnore]
        public ObservableCollection<TagSuggestion> TagSuggestions { get; }

        [PrimaryKey]
        public int Id { get; set; }

        public string StillDirectory => stilldirectory;

        /// <summary>
        /// The service's folder becomes the edited one. The Update call then refreshes the preview
        /// and clears the IsRefreshRequired mark that the assignment set.
        /// </summary>
        private void Service_BaseDirectoryChanged(object sender, DirectoryInfo e)
        {
            BaseDirectory = e;
            Update();
        }

        public string StillFilename => stillfilename;
        public bool IsRefreshRequired => isRefreshRequired;
        public DirectoryInfo? BaseDirectory { get => baseDirectory; set => SetEdited(ref baseDirectory, value); }

        /// <summary>
        /// The saved folder and templates are applied as the user applies them.
        /// </summary>
        Task ISetting.ApplySettingsAsync(object clone)
        {
            var saved = (GridPathSourceVM)clone;
            BaseDirectory = saved.BaseDirectory;
            // The null checks give a saved record without templates the empty directory template
            // and the default filename template.
            DirectoryTemplate = saved.DirectoryTemplate ?? string.Empty;
            FilenameTemplate = saved.FilenameTemplate ?? DefaultFilenameTemplate;
            // Setting the properties marks the refresh flag; Apply then pushes the values and
            // clears it again.
            Apply();
            return Task.CompletedTask;
        }

        /// <summary>
        /// An edit shows until it is applied.
        /// </summary>
        private void SetEdited<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Set returns true only when the value changed, so entering the same value again does
            // not mark a refresh. CallerMemberName supplies the property's name, so the matching
            // change notification is raised.
            if (Set(propertyName, ref field, value))
            {
                Set(nameof(IsRefreshRequired), ref isRefreshRequired, true);
            }
        }

        private void SelectDirectory()
        {
            string folder = DravaFen.Features.Stills.PathService.FolderBrowserDialog();
            // An empty or null result leaves the folder as it was.
            if (!string.IsNullOrEmpty(folder))
            {
                BaseDirectory = new DirectoryInfo(folder);
            }
        }

        private void Apply()
        {
            service.DirectoryTemplate = directoryTemplate;
            service.FilenameTemplate = mediaFilenameTemplate;
            // The folder is handed over only when it is set and differs by full path. A null
            // folder leaves the service's own folder in place.
            if (baseDirectory != null && baseDirectory.FullName != service.BaseDirectory)
            {
                service.BaseDirectory = baseDirectory.FullName;
            }
            Update();
        }

        /// <summary>
        /// Shows where the recordings and stills go with the folder and templates as they are.
        /// </summary>
        private void Update()
        {
            // A null folder combines as an empty string, giving the directory template alone.
            // Example: D:\Media with "dive" gives D:\Media\dive. Placeholders stay unexpanded, so
            // "${yyyy}" shows as text. Recordings and stills share the folder and differ only by
            // the .mp4 and .jpg endings.
            string folder = Path.Combine(baseDirectory?.FullName ?? string.Empty, directoryTemplate);
            Set(nameof(RecordingDirectory), ref recordingdirectory, folder);
            Set(nameof(StillDirectory), ref stilldirectory, folder);
            Set(nameof(RecordingFilename), ref recordingfilename, mediaFilenameTemplate + ".mp4");
            Set(nameof(StillFilename), ref stillfilename, mediaFilenameTemplate + ".jpg");
            Set(nameof(IsRefreshRequired), ref isRefreshRequired, false);
        }
    }
}

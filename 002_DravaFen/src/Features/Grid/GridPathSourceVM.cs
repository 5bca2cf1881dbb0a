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
        /// Default media filename: the date and time down to milliseconds, then "@" and the channel
        /// name, e.g. "20240102030405006@Cam1".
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
        /// <summary>
        /// Null until a base directory is chosen or reported by the service.
        /// </summary>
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

        public string FilenameTemplate => mediaFilenameTemplate;

        public string DirectoryTemplate => directoryTemplate;
        public string RecordingDirectory => recordingdirectory;

        /// <summary>
        /// Commands are marked JsonIgnore so that they stay out of the saved settings.
        /// </summary>
        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd { get; }

        [JsonIgnore]
        public RelayCommand ApplyCmd { get; }

        /// <summary>
        /// Has no JsonIgnore, unlike the other commands.
        /// </summary>
        public RelayCommand UpdateCmd { get; }

        /// <summary>
        /// Every column reports an empty error string, which means no validation errors.
        /// </summary>
        public string this[string columnName] => string.Empty;

        public string RecordingFilename => recordingfilename;

        [JsonIgnore]
        public RelayCommand ReviewMediaCmd { get; }

        public string Error { get; }

        [JsonIgnore]
        public ObservableCollection<TagSuggestion> TagSuggestions { get; }

        [PrimaryKey]
        public int Id { get; set; }

        public string StillDirectory => stilldirectory;

        /// <summary>
        /// Mirrors the base directory from the path source service; assigning it through Set raises
        /// the property change notification.
        /// </summary>
        private void Service_BaseDirectoryChanged(object sender, DirectoryInfo e)
        {
            BaseDirectory = e;
        }

        public string StillFilename => stillfilename;
        public bool IsRefreshRequired => isRefreshRequired;
        public DirectoryInfo? BaseDirectory { get => baseDirectory; set => Set(ref baseDirectory, value); }
    }
}

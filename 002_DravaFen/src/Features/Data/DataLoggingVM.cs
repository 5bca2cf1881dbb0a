using System.IO;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.ClientIO;
using DravaFen.Features.DataSync;
using DravaFen.Features.Stills;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Data
{
    [Obfuscation(Exclude = true)]
    public partial class DataLoggingVM : ObservableObject, ISetting, IId
    {
        private DirectoryInfo directory;
        private string directoryTemplate;
        private string filename;
        private FileInfo latestLogFile;
        private RelayCommand openCmd;
        private PathService pathService;
        private RelayCommand selectDirectoryCmd;

        /// <summary>
        /// Members marked JsonIgnore are runtime state and are left out when the setting is
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public FileInfo LatestLogFile
        {
            get => latestLogFile;
            private set
            {
                latestLogFile = value;
                RaisePropertyChanged(nameof(LatestLogFile));
            }
        }

        [JsonIgnore]
        public RelayCommand OpenCmd
        {
            get
            {
                // Enabled only after a log file has been reported and while it still exists on
                // disk.
                return openCmd ??= new RelayCommand(
                    () => { RevealInFileExplorer(LatestLogFile); },
                    () => LatestLogFile is not null && LatestLogFile.Exists);
            }
        }

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd
        {
            get
            {
                // The picker runs through the client IO service on the preview input dispatcher.
                // The command is enabled only while Filename names an existing file, and a
                // relative name resolves against the working directory.
                return selectDirectoryCmd ??= new RelayCommand(() =>
                    {
                        var service = SettingsHelpers.Settings<GeneralSettings>().ClientIOService;
                        service.ExecuteAs(DispatcherProviderExtensions.UsePreviewInputDispatcher(), () =>
                        {
                            if (PathService.FolderBrowserDialog() is { } selectedFolder)
                            {
                                Directory = new DirectoryInfo(selectedFolder);
                                // Backslashes become '/' because the DirectoryTemplate setter
                                // splits only on '/'; that setter also sets Directory and Filename
                                // again.
                                DirectoryTemplate = Path.Combine(selectedFolder, Filename).Replace(@"\", @"/");
                                RaisePropertyChanged(nameof(Directory));
                            }
                        });
                    },
                    () => File.Exists(Filename));
            }
        }

        /// <summary>
        /// Splits at the last '/': "C:/logs/run1.yml" gives Directory C:/logs and Filename
        /// run1.yml. With no '/', or one only at index 0, both become null. A null template throws.
        /// </summary>
        public string DirectoryTemplate
        {
            get => directoryTemplate;
            set
            {
                directoryTemplate = value;
                var i = directoryTemplate.LastIndexOf('/');
                if (i > 0)
                {
                    Directory = new DirectoryInfo(directoryTemplate[..i]);
                    Filename = directoryTemplate[(i + 1)..];
                }
                else
                {
                    Directory = null;
                    Filename = null;
                }

                RaisePropertyChanged(nameof(Filename));
                RaisePropertyChanged(nameof(DirectoryTemplate));
            }
        }

        public string Filename
        {
            get => filename;
            set
            {
                filename = value;
                // Null and empty names are kept as they are; any other name gains ".yml", so
                // "run1" becomes "run1.yml". The check is case-sensitive, so "run1.YML" becomes
                // "run1.YML.yml".
                if (!string.IsNullOrEmpty(filename) && !filename.EndsWith(".yml"))
                    filename += ".yml";
                RaisePropertyChanged(nameof(Filename));
            }
        }

        [PrimaryKey]
        public int Id { get; set; }

        public DirectoryInfo Directory
        {
            get => directory;
            private set
            {
                directory = value;
                RaisePropertyChanged(nameof(Directory));
            }
        }

        [JsonIgnore]
        public PathService PathService
        {
            get
            {
                return pathService;
            }
        }

        /// <summary>
        /// Each new log file replaces the previous one as LatestLogFile, which also drives OpenCmd.
        /// </summary>
        private void OnLogFileCreated(object sender, FileInfo e)
        {
            LatestLogFile = e;
        }

        /// <summary>
        /// Directory stays null until a template containing '/' beyond index 0 has been set.
        /// </summary>
        private bool IsDirectorySelected()
        {
            return Directory is not null;
        }

        private void RevealInFileExplorer(FileInfo file)
        {
            throw new NotImplementedException("gap: issue 11");
        }
    }
}

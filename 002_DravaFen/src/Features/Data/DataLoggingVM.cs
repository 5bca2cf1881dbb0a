/*
 * Settings view model for data logging. The log location is kept as one template path with forward
 * slashes, which the DirectoryTemplate setter splits into Directory and Filename. Setting
 * Directory points the DataLogger's write path at that folder. The logger's LogFileCreated event
 * updates LatestLogFile, which OpenCmd reveals in File Explorer. Separately, LaunchTCPServer
 * starts a server that answers with TaggedData as JSON, and ListeningPort may be read only after
 * that call.
 */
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
using System.Text.Json;
using System.Text.Json.Serialization;
using DravaFen.Features.Nexus;
using SoldeNia.WPF.Features.DataLogging;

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
        private readonly ICRUD settingsCrud;
        private readonly DataLogger dataLogger;
        private NexusTCPServer tcpServer;

        public DataLoggingVM(DataLogger dataLogger, ICRUD settingsCrud)
        {
            this.settingsCrud = settingsCrud;
            this.dataLogger = dataLogger;
            // Only this constructor subscribes; an instance built through the JSON constructor has
            // no logger and never updates LatestLogFile.
            dataLogger.LogFileCreated += OnLogFileCreated;
            // Backslashes become forward slashes because the DirectoryTemplate setter splits on
            // the last '/'; without this the default path would not split, and Directory and
            // Filename would be null.
            DirectoryTemplate = Path.Combine(JSONFileCRUD.DataFolder, "Logs", "datalog.yml").Replace(@"\", @"/");
        }

        /// <summary>
        /// Used for deserializing; it leaves dataLogger and settingsCrud null, so Directory changes
        /// then don't reach a logger.
        /// </summary>
        [JsonConstructor]
        private DataLoggingVM()
        {
        }

        /// <summary>
        /// The folder the data logs are written to; null until one is chosen.
        /// </summary>
        [JsonIgnore]
        public string DefaultPath => Directory?.FullName;

        /// <summary>
        /// The live data that the data TCP server answers its clients with.
        /// </summary>
        [JsonIgnore]
        public TaggedData TaggedData { get; } = new();

        /// <summary>
        /// The port of the data TCP server; 0 takes a free one.
        /// </summary>
        public int TCPServerPort { get; set; } = 5001;

        /// <summary>
        /// Reads the server that LaunchTCPServer creates, so reading it before that call throws.
        /// </summary>
        [JsonIgnore]
        public int ListeningPort => tcpServer.Port;

        /// <summary>
        /// Starts the data TCP server: it answers each line a client sends with the tagged data, as
        /// JSON on one line.
        /// </summary>
        public void LaunchTCPServer()
        {
            // Answer serializes TaggedData on every request, so each reply shows its content at
            // that moment; the line the client sent is ignored.
            tcpServer = new NexusTCPServer("", TCPServerPort) { Answer = _ => JsonSerializer.Serialize(TaggedData) };
        }

        public void SaveSettings() => settingsCrud.Update(this);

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
                // Enabled only once a log file has been created and still exists.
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
                // The command is enabled only while there is a file name to keep in the new folder.
                return selectDirectoryCmd ??= new RelayCommand(() =>
                    {
                        var service = SettingsHelpers.Settings<GeneralSettings>().ClientIOService;
                        service.ExecuteAs(DispatcherProviderExtensions.UsePreviewInputDispatcher(), () =>
                        {
                            if (PathService.FolderBrowserDialog() is { } selectedFolder)
                            {
                                Directory = new DirectoryInfo(selectedFolder);
                                // For example, choosing D:\Logs with Filename run.yml gives
                                // D:/Logs/run.yml. The DirectoryTemplate setter splits that back
                                // into the folder D:/Logs and the file run.yml, and sets Directory
                                // a second time in the slash form.
                                DirectoryTemplate = Path.Combine(selectedFolder, Filename).Replace(@"\", @"/");
                                RaisePropertyChanged(nameof(Directory));
                            }
                        });
                    },
                    () => !string.IsNullOrEmpty(Filename));
            }
        }

        public string DirectoryTemplate
        {
            get => directoryTemplate;
            set
            {
                directoryTemplate = value;
                // Splits at the last slash: a/b/log.yml gives the folder a/b and the file log.yml.
                // A trailing slash leaves Filename empty, and a template with no slash, or only a
                // leading one, clears both.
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
                // The extension is added when missing, so run becomes run.yml; a null or empty
                // name stays as it is, which disables SelectDirectoryCmd.
                if (!string.IsNullOrEmpty(filename) && !filename.EndsWith(".yml"))
                    filename += ".yml";
                RaisePropertyChanged(nameof(Filename));
            }
        }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The data log is written to the folder chosen, from then on.
        /// </summary>
        public DirectoryInfo Directory
        {
            get => directory;
            private set
            {
                directory = value;
                // A null folder, or no logger, leaves the logger's write path as it was.
                if (value is not null && dataLogger is not null) dataLogger.WritePath = value.FullName;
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

        private void OnLogFileCreated(object sender, FileInfo e)
        {
            LatestLogFile = e;
        }

        private bool IsDirectorySelected()
        {
            return Directory is not null;
        }

        private void RevealInFileExplorer(FileInfo file)
        {
            // Opens Explorer with the file highlighted; the path is quoted so spaces in it
            // survive.
            System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{file.FullName}\"");
        }
    }
}

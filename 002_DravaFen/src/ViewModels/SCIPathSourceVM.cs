namespace DravaFen.ViewModels {
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using SoldeNia.WPF.Features.DataDefinition;
    using SoldeNia.WPF.Infrastructure.Settings;
    using SoldeNia.WPF.Shared.Abstractions;
    using SoldeNia.WPF.Shared.Dispatch;
    using SoldeNia.WPF.Shared.Extensions;
    using SoldeNia.WPF.Shared.TagBox;
    using SoldeNia.WPF.Shared.Unsorted;
    using DravaFen.Services;
    using System.IO;
    using System.Windows;
    using System.Text.Json.Serialization;
    using System.Reflection;
    using SoldeNia.WPF.Shared.Dialogs;

    /// <summary>
    /// Provides mapping between a source device that sends IPC to us and a fixed path
    /// on the file system to save weblink media to.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class SCIPathSourceVM: ObservableObject, ISetting, IId, IDataErrorInfo
    {
        /// <summary>
        /// The repository and service are injected; the template values arrive through the change
        /// handlers below.
        /// </summary>
        private readonly DefinedDataRepo definedDataRepo;
        private readonly IDispatcher dispatcher;
        private readonly SCIPathSourceService service;

        /// <summary>
        /// The existence of this directory is checked by the IDataErrorInfo indexer and not when it
        /// is set.
        /// </summary>
        private DirectoryInfo baseDirectory;

        private string directoryTemplate;

        private string mediaFilenameTemplate;

        private RelayCommand selectDirectoryCmd;

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private SCIPathSourceVM()
        {
        }

        public SCIPathSourceVM(SCIPathSourceService service, DefinedDataRepo definedDataRepo, IDispatcher dispatcher)
        {
            this.service = service;
            this.definedDataRepo = definedDataRepo;
            this.dispatcher = dispatcher;
            this.TagSuggestions = new ObservableCollection<TagSuggestion>();
            this.SelectDirectoryCmd = new RelayCommand(() =>
            {
                if (Features.Stills.PathService.FolderBrowserDialog() is { } folder)
                    this.service.SelectBaseDirectory(new DirectoryInfo(folder));
            });
            service.BaseDirectoryChanged += this.OnBaseDirectoryChanged;
            service.DirectoryTemplateChanged += this.OnDirectoryTemplateChanged;
            service.FilenameTemplateChanged += this.OnFilenameTemplateChanged;
        }

        /// <summary>
        /// The template used to build a directory path to media.
        /// </summary>
        public string DirectoryTemplate {
            get => this.directoryTemplate;
            // The setter is private; the value changes only through the event handler, which keeps
            // it in step with the service.
            private set => this.Set(ref this.directoryTemplate, value);
        }

        private void OnDirectoryTemplateChanged(
            object sender,
            string e)
        {
            // Forwards the new template through the property setter so that change notification
            // fires.
            this.DirectoryTemplate = e;
        }

        /// <summary>
        /// The primary key used to identify settings.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The base directory to save media for this source.
        /// </summary>
        public DirectoryInfo BaseDirectory {
            get => this.baseDirectory;
            private set => this.Set(ref this.baseDirectory, value);
        }

        private void OnBaseDirectoryChanged(
            object sender,
            DirectoryInfo e)
        {
            // Assigning through the property raises change notification, which also makes the
            // binding re-query validation.
            this.BaseDirectory = e;
        }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        public string this[string columnName] {
            get {
                // Only BaseDirectory is validated; every other column name yields null, meaning no
                // error.
                switch (columnName)
                {
                    case nameof(this.BaseDirectory):
                    {
                        // A null BaseDirectory gives a null path, and Directory.Exists returns
                        // false for null, so it reports an error.
                        if (!Directory.Exists(this.BaseDirectory?.FullName))
                            return "The base directory for media storage does not exist.";
                        break;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The template used to build a filename for a given media type.
        /// </summary>
        public string FilenameTemplate {
            get => this.mediaFilenameTemplate;
            private set => this.Set(ref this.mediaFilenameTemplate, value);
        }

        private void OnFilenameTemplateChanged(
            object sender,
            string e)
        {
            this.FilenameTemplate = e;
        }

        /// <summary>
        /// Selects the base directory for media of this source.
        /// </summary>
        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd { get; }

        /// <summary>
        /// A collection of tag suggestions that may be used to replace portions of the filename.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<TagSuggestion> TagSuggestions { get; }

        /// <summary>
        /// The error information.
        /// </summary>
        public string Error { get; }
    }
}

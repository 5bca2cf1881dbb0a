/*
 * Editable copy of the four file templates that RayfinFileService holds, with validation for
 * binding. It copies the service's values at construction and then follows the service's change
 * events, so each template the service changes overwrites the matching edited text. ApplyCmd sends
 * the four edited values through the service, which reads the templates back afterwards, and shows
 * a message when that fails; UpdateCmd only refreshes. The indexer serves IDataErrorInfo, and
 * ApplyCmd may run only while both file name templates pass it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.TagBox;
using SymeBex.Enums;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Rayfin
{
   public partial class RayfinFileVM : ObservableObject, IDataErrorInfo
    {
        #region Members

        readonly IDialogService dialogService;
        readonly RayfinFileService rayfinFileService;
        RelayCommand applyCmd;
        bool isRefreshRequired = false;



        /// <summary>
        /// The four edited template fields, seeded from the service in the constructor.
        /// </summary>
        string recordingDirectory;
       
        string recordingFilename;
        string stillDirectory;
        string stillFilename;
 
        RelayCommand updateCmd;

        #endregion
        private void StillFilenameChanged(object o, string e)
        {
            StillFilename = e;
        }

        private void RecordingDirectoryChanged(object o, string e)
        {
            RecordingDirectory = e;
        }

       

        /// <summary>
        /// Declaration of the partial indexer; its body is the switch expression at the end of the
        /// class.
        /// </summary>
        public partial string this[string columnName] { get; }
        public bool IsRefreshRequired
        {
            get { return isRefreshRequired; }
            set { Set(ref isRefreshRequired, value); }
        }

        #region Properties

        public string RecordingDirectory
        {
            get { return recordingDirectory; }
            set { Set(ref recordingDirectory, value); }
        }

       

        public string RecordingFilename
        {
            get { return recordingFilename; }
            set { Set(ref recordingFilename, value); }
        }
        public RayfinFileService RayfinFileService => rayfinFileService;

        private void RecordingFilenameChanged(object o, string e)
        {
            RecordingFilename = e;
        }
        public RelayCommand ApplyCmd
        {
            get { return applyCmd; }
        }

       

        public string StillDirectory
        {
            get { return stillDirectory; }
            set { Set(ref stillDirectory, value); }
        }
   
         public string StillFilename
        {
            get { return stillFilename; }
            set { Set(ref stillFilename, value); }
        }
       
        public string Error { get; }

        public RelayCommand UpdateCmd
        {
            get { return updateCmd; }
        }

        private void IsRefreshRequiredChanged(object o, bool e)
        {
            IsRefreshRequired = e;
        }

        [JsonIgnore]
        public ObservableCollection<TagSuggestion> TagSuggestions { get; }
      

        #endregion

        private void StillDirectoryChanged(object o, string e)
        {
            StillDirectory = e;
        }

        public RayfinFileVM(RayfinFileService rayfinFileService, IDialogService dialogService)
        {
            this.rayfinFileService = rayfinFileService;
            this.dialogService = dialogService;
            // Starts from the service's current templates, which are the StageConstants values
            // until a refresh succeeds.
            recordingDirectory = rayfinFileService.RecordingDirectory;
            recordingFilename = rayfinFileService.RecordingFilename;
            stillDirectory = rayfinFileService.StillDirectory;
            stillFilename = rayfinFileService.StillFilename;
            TagSuggestions = new ObservableCollection<TagSuggestion>();
            // The handlers assign through the properties, so each change from the service raises
            // PropertyChanged for the view when the text differs.
            rayfinFileService.RecordingDirectoryTemplateChanged += RecordingDirectoryChanged;
            rayfinFileService.RecordingFilenameTemplateChanged += RecordingFilenameChanged;
            rayfinFileService.StillDirectoryTemplateChanged += StillDirectoryChanged;
            rayfinFileService.StillFilenameTemplateChanged += StillFilenameChanged;
            rayfinFileService.IsRefreshRequiredChanged += IsRefreshRequiredChanged;
            applyCmd = new RelayCommand(async () =>
            {
                // ApplyAsync returns false both when the camera refuses the templates and when the
                // read-back gets no answer; without a dialog service the message is skipped.
                if (!await this.rayfinFileService.ApplyAsync(RecordingDirectory, RecordingFilename, StillDirectory, StillFilename) && this.dialogService != null)
                {
                    ShowError("The camera didn't take the templates.");
                }
            }, () => this[nameof(RecordingFilename)] == null && this[nameof(StillFilename)] == null);
            // Refresh only; the service's events carry any new templates into the fields.
            updateCmd = new RelayCommand(async () => await this.rayfinFileService.RefreshAsync());
        }

        /// <summary>
        /// Apart from the command, so that only a message shown needs WPF.
        /// </summary>
        private void ShowError(string message)
        {
            dialogService.ShowDialog(message, "Rayfin file names", System.Windows.MessageBoxButton.OK);
        }

        /// <summary>
        /// A file name template can't be empty; a directory template can, for the camera's top folder.
        /// </summary>
        public partial string this[string columnName] => columnName switch
        {
            nameof(RecordingFilename) when string.IsNullOrWhiteSpace(RecordingFilename) => "A file name template can't be empty.",
            nameof(StillFilename) when string.IsNullOrWhiteSpace(StillFilename) => "A file name template can't be empty.",
            _ => null,
        };
    }
}

/*
 * Moves stills and the data log to the folder that recordings go to. Recorder_DirectoryChanged
 * matches the signature of a recorder's DirectoryChanged event. It sets PicturePathVM's base
 * directory and the DataLoggingService directory to the new folder. While IsListening is false, or
 * for a null directory, it does nothing.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Shared.Unsorted;
using System.IO;

namespace DravaFen.Features.Stills
{
    public class RecordingDirectorySyncService : ObservableObject
    {
        public bool IsListening { get; set; }

        private readonly DataLoggingService dataLoggingService;
        private readonly IPathParsingService dataParsingService;
        private readonly IPathParsingService pictureParsingService;
        private readonly PathService picturePathService;
        private readonly PicturePathVM picturePathVM;
        private string dataPath;

        public RecordingDirectorySyncService(PicturePathVM picturePathVM, PathService picturePathService, DataLoggingService dataLoggingService, IPathParsingService pictureParsingService, IPathParsingService dataParsingService)
        {
            this.picturePathVM = picturePathVM;
            this.picturePathService = picturePathService;
            this.dataLoggingService = dataLoggingService;
            this.pictureParsingService = pictureParsingService;
            this.dataParsingService = dataParsingService;
        }

        /// <summary>
        /// While listening, stills and the data log go where the recordings go.
        /// </summary>
        public void Recorder_DirectoryChanged(object sender, DirectoryInfo directory)
        {
            if (IsListening && directory is not null)
            {
                // A changed BaseDirectory makes PicturePathVM rebuild the still path template at
                // once.
                picturePathVM.BaseDirectory = directory;
                dataPath = directory.FullName;
                dataLoggingService.Directory = directory;
            }
        }
    }
}

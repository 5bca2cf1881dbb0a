using GalaSoft.MvvmLight;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Shared.Unsorted;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// Holds the path parsing services for data and pictures next to the picture path settings;
    /// IsListening is public and settable from outside.
    /// </summary>
    public class RecordingDirectorySyncService : ObservableObject
    {
        public bool IsListening { get; set; }

        private readonly DataLoggingService dataLoggingService;
        private readonly IPathParsingService dataParsingService;
        private readonly IPathParsingService pictureParsingService;
        private readonly PathService picturePathService;
        private readonly PicturePathVM picturePathVM;
        private string dataPath;
    }
}

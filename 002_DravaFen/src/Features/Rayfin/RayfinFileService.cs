using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Stage;
using SoldeNia.WPF.Shared.Unsorted;
using System;

namespace DravaFen.Features.Rayfin
{
  public class RayfinFileService
    {
        private readonly RestHelper restHelper;
        #region Members
        bool isRefreshRequired = false;
        /// <summary>
        /// Templates start from the stage defaults until the camera reports its own.
        /// </summary>
        string recordingdirectory = StageConstants.RD;
        string recordingfilename = StageConstants.RF;
        string stilldirectory = StageConstants.SD;
        string stillfilename = StageConstants.SF;
        #endregion

      
        #region Events

        public event EventHandler<string>? RecordingDirectoryTemplateChanged;
        public event EventHandler<string>? RecordingFilenameTemplateChanged;
        public event EventHandler<string>? StillDirectoryTemplateChanged;
        public event EventHandler<string>? StillFilenameTemplateChanged;

        /// <summary>
        /// Tells listeners whether the displayed templates need reloading.
        /// </summary>
        public event EventHandler<bool> IsRefreshRequiredChanged;


        #endregion

        #region Properties
        public string StillDirectory => stilldirectory;
        public string StillFilename => stillfilename;
        public string RecordingFilename => recordingfilename;
        public string RecordingDirectory => recordingdirectory;
        public bool IsRefreshRequired => isRefreshRequired;
        #endregion
    }
}

/*
 * Holds the camera's four file name templates, starting from the StageConstants values, and keeps
 * them in step with the camera through a RestHelper. RefreshAsync reads the templates and, through
 * Take, changes a field and raises its event only when the camera's value is non-null and
 * different. ApplyAsync sends four new templates and then refreshes. IsRefreshRequired records
 * whether the last read got no answer, with its own change event.
 */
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
        /// <summary>
        /// False at start, so the first failed refresh raises IsRefreshRequiredChanged with true.
        /// </summary>
        bool isRefreshRequired = false;
        string recordingDirectory = StageConstants.RD;
        string recordingFilename = StageConstants.RF;
        string stillDirectory = StageConstants.SD;
        string stillFilename = StageConstants.SF;
        #endregion

      
        #region Events

        public event EventHandler<string>? RecordingDirectoryTemplateChanged;
        public event EventHandler<string>? RecordingFilenameTemplateChanged;
        public event EventHandler<string>? StillDirectoryTemplateChanged;
        public event EventHandler<string>? StillFilenameTemplateChanged;

        public event EventHandler<bool> IsRefreshRequiredChanged;


        #endregion

        public RayfinFileService(RestHelper restHelper)
        {
            this.restHelper = restHelper;
        }

        #region Properties
        public string StillDirectory => stillDirectory;
        public string StillFilename => stillFilename;
        public string RecordingFilename => recordingFilename;
        public string RecordingDirectory => recordingDirectory;
        public bool IsRefreshRequired => isRefreshRequired;
        #endregion

        /// <summary>
        /// Reads the camera's templates; when the camera doesn't answer, the templates shown need a refresh.
        /// </summary>
        public async Task<bool> RefreshAsync()
        {
            Dictionary<string, string> templates = await restHelper.GetFileTemplatesAsync();
            if (templates != null)
            {
                Take(templates, nameof(RecordingDirectory), ref recordingDirectory, RecordingDirectoryTemplateChanged);
                Take(templates, nameof(RecordingFilename), ref recordingFilename, RecordingFilenameTemplateChanged);
                Take(templates, nameof(StillDirectory), ref stillDirectory, StillDirectoryTemplateChanged);
                Take(templates, nameof(StillFilename), ref stillFilename, StillFilenameTemplateChanged);
            }

            // Raises the event only on a change: two failed refreshes in a row raise it once, and
            // the next successful one raises it with false.
            if (isRefreshRequired != (templates == null))
            {
                isRefreshRequired = templates == null;
                IsRefreshRequiredChanged?.Invoke(this, isRefreshRequired);
            }

            // True whenever the camera answered, even if no template changed.
            return templates != null;
        }

        /// <summary>
        /// Sends the templates to the camera, then reads back those it keeps.
        /// </summary>
        public async Task<bool> ApplyAsync(string recordingDirectory, string recordingFilename, string stillDirectory, string stillFilename)
        {
            // Keys are the property names, the same names RefreshAsync looks up in the reply.
            var templates = new Dictionary<string, string>
            {
                [nameof(RecordingDirectory)] = recordingDirectory,
                [nameof(RecordingFilename)] = recordingFilename,
                [nameof(StillDirectory)] = stillDirectory,
                [nameof(StillFilename)] = stillFilename,
            };
            // && skips the refresh when the camera refuses the templates, so the fields keep their
            // last read values and false is returned.
            return await restHelper.SetFileTemplatesAsync(templates) && await RefreshAsync();
        }

        private void Take(Dictionary<string, string> templates, string name, ref string field, EventHandler<string> changed)
        {
            // A name missing from the reply, or one with a null value, leaves the field alone and
            // raises nothing.
            if (templates.TryGetValue(name, out string template) && template != null && template != field)
            {
                field = template;
                changed?.Invoke(this, template);
            }
        }
    }
}

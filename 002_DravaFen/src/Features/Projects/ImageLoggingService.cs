using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.Features.Stills;
using DravaFen.ViewModels;
using SoldeNia.WPF.Shared.Abstractions;
using System.Windows;

namespace DravaFen.Features.Projects
{
    /// <summary>
    /// Keeps global settings, project context and time source for its whole lifetime.
    /// </summary>
    public class ImageLoggingService
    {
        private readonly GlobalSettingsVM globalSettingsVM;
        private readonly IProjectContext projectContext;
        private readonly ITimeSourceService timeSourceService;

        /// <summary>
        /// Records every picture that the notifiers (the channels' stills, the grid's frame grabber)
        /// report saved.
        /// </summary>
        public ImageLoggingService(GlobalSettingsVM globalSettingsVM, IProjectContext projectContext, ITimeSourceService timeSourceService, params IPictureSavedNotifier[] notifiers)
        {
            this.globalSettingsVM = globalSettingsVM;
            this.projectContext = projectContext;
            this.timeSourceService = timeSourceService;
            foreach (var notifier in notifiers)
            {
                notifier.PictureSaved += (s, picture) => _ = LogImageAsync(picture);
            }
        }

        /// <summary>
        /// Adds the picture to the media index of the open project, by its path under the project's
        /// directory, stamped with the time source's time; with no project open there is no index to
        /// add it to.
        /// </summary>
        public Task LogImageAsync(PictureSavedEventArgs picture)
        {
            var stores = projectContext.Stores;
            if (stores == null)
            {
                return Task.CompletedTask;
            }
            return stores.Media.AddImageAsync(new ImageInfo { Path = System.IO.Path.GetRelativePath(projectContext.ProjectDirectory, picture.SavedFile.FullName), ChannelNumber = picture.ChannelNumber, Created = timeSourceService.Now() });
        }
    }
}

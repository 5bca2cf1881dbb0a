using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.ViewModels;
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
    }
}

using DravaFen.Services;
using SymeBex.FenreRia;
using System.Windows;
using System.Windows.Controls;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.Abstractions;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// Logging draws on both the grid path source and the current project context.
    /// </summary>
    public class InspectionVideoLoggingService
    {
        private readonly GridPathSourceService gridPathSourceService;
        /// <summary>
        /// Read-only, so the project context reference is fixed for this instance's lifetime.
        /// </summary>
        private readonly IProjectContext projectContext;

        public InspectionVideoLoggingService(GridPathSourceService gridPathSourceService, IProjectContext projectContext)
        {
            this.gridPathSourceService = gridPathSourceService;
            this.projectContext = projectContext;
        }

        /// <summary>
        /// Adds a recorded file to the open project's media, by its path under the base directory;
        /// with no project open there is no media to add it to.
        /// </summary>
        public Task LogVideoAsync(VideoInfo video)
        {
            if (projectContext.Stores == null)
            {
                return Task.CompletedTask;
            }
            return projectContext.Stores.Media.AddVideoAsync(new VideoInfo
            {
                ChannelNumber = video.ChannelNumber,
                Created = video.Created,
                Duration = video.Duration,
                Path = System.IO.Path.GetRelativePath(gridPathSourceService.BaseDirectory, video.Path),
                SessionId = video.SessionId
            });
        }
    }
}

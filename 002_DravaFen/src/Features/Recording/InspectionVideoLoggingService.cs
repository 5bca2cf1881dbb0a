using DravaFen.Services;
using SymeBex.FenreRia;
using System.Windows;
using System.Windows.Controls;
using SoldeNia.WPF.Shared.Projects;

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
    }
}

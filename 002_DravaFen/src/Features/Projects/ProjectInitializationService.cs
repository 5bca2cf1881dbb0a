using SoldeNia.Core.Interfaces;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Features.Eventing.Interfaces;
using SoldeNia.WPF.Features.Eventing.ViewModels;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Projects;
using DravaFen.Services;

namespace DravaFen.Features.Projects
{
    /// <summary>
    /// Sets up the services a project needs when it opens. It holds the project context,
    /// dispatcher, data definitions, events, grid paths, the plan view model and media repair.
    /// </summary>
    public class ProjectInitializationService
    {
        private readonly SoldeNia.WPF.Features.DataDefinition.IDataDefinitionProvider dataDefinitionProvider;
        private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
        private readonly SoldeNia.WPF.Features.Eventing.ViewModels.ProjectPlanVM divePlanVM;
        private readonly SoldeNia.WPF.Features.Eventing.Services.EventsService eventsService;
        private readonly DravaFen.Services.GridPathSourceService gridPathSourceService;
        private readonly SoldeNia.WPF.Shared.Projects.IProjectContext projectContext;
        /// <summary>
        /// Media repair runs against the project's stored media, so it depends on the project
        /// context held above.
        /// </summary>
        private readonly SoldeNia.WPF.Shared.Projects.Persistence.IProjectMediaRepairService projectMediaRepairService;
    }
}

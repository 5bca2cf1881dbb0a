/*
 * Opens a project whenever the grid's base directory changes. It creates the directory, builds the
 * project stores on the directory's database file, ensures the schema, runs the media repair, and
 * loads events. Then, inside one dispatcher call, it loads the plan and opens the project context.
 * Every step is awaited in order, so each one sees the results of the step before it.
 */
using SoldeNia.Core.Interfaces;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Features.Eventing.Interfaces;
using SoldeNia.WPF.Features.Eventing.ViewModels;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.Projects.Persistence;
using DravaFen.Services;
using System.IO;

namespace DravaFen.Features.Projects
{
    public class ProjectInitializationService
    {
        private readonly SoldeNia.WPF.Features.DataDefinition.IDataDefinitionProvider dataDefinitionProvider;
        private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
        private readonly SoldeNia.WPF.Features.Eventing.ViewModels.ProjectPlanVM divePlanVM;
        private readonly SoldeNia.WPF.Features.Eventing.Services.EventsService eventsService;
        private readonly DravaFen.Services.GridPathSourceService gridPathSourceService;
        private readonly SoldeNia.WPF.Shared.Projects.IProjectContext projectContext;
        private readonly SoldeNia.WPF.Shared.Projects.Persistence.IProjectMediaRepairService projectMediaRepairService;

        /// <summary>
        /// The database of a project lies in its directory under this name.
        /// </summary>
        public const string DatabaseFileName = "project.db";

        public ProjectInitializationService(SoldeNia.WPF.Shared.Projects.IProjectContext projectContext, SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher, SoldeNia.WPF.Features.DataDefinition.IDataDefinitionProvider dataDefinitionProvider, SoldeNia.WPF.Features.Eventing.Services.EventsService eventsService, DravaFen.Services.GridPathSourceService gridPathSourceService, SoldeNia.WPF.Features.Eventing.ViewModels.ProjectPlanVM divePlanVM, SoldeNia.WPF.Shared.Projects.Persistence.IProjectMediaRepairService projectMediaRepairService)
        {
            this.projectContext = projectContext;
            this.dispatcher = dispatcher;
            this.dataDefinitionProvider = dataDefinitionProvider;
            this.eventsService = eventsService;
            this.gridPathSourceService = gridPathSourceService;
            this.divePlanVM = divePlanVM;
            this.projectMediaRepairService = projectMediaRepairService;
            // The task is discarded, so a failure inside InitializeAsync does not reach whoever
            // raised the event. A second change before the first run finishes starts a second
            // initialization alongside it.
            gridPathSourceService.BaseDirectoryChanged += (s, directory) => _ = InitializeAsync(directory.FullName);
        }

        /// <summary>
        /// Opens the project of the directory, the grid's base directory: creates or upgrades its
        /// database, mends its media index, and hands its stores to the events, the plan and the
        /// project context.
        /// </summary>
        public async Task InitializeAsync(string projectDirectory)
        {
            Directory.CreateDirectory(projectDirectory);
            // The database sits in the project directory under DatabaseFileName; for example,
            // C:\Inspections\Site1 gives C:\Inspections\Site1\project.db.
            IProjectStores stores = await new ProjectStoresFactory().CreateAsync(Path.Combine(projectDirectory, DatabaseFileName));
            await stores.EnsureCreatedAsync();
            // Runs on the ensured stores before events load, so the event load reads stores that
            // have already been repaired.
            await projectMediaRepairService.RepairAsync(stores, projectDirectory);
            await eventsService.LoadAsync(stores);
            // Invoke is synchronous, so InitializeAsync completes only after the plan is loaded
            // and the context is opened; the plan always loads before the context opens.
            dispatcher.Invoke(() =>
            {
                divePlanVM.Load(projectDirectory);
                projectContext.Open(projectDirectory, stores);
            });
        }
    }
}

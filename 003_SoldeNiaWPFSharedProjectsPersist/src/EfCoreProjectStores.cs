/*
 * Bundles five stores over one shared context factory and applies pending EF Core migrations when
 * asked.
 */
using Microsoft.EntityFrameworkCore;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class EfCoreProjectStores : IProjectStores
{
    private readonly IDbContextFactory<ReviewStudioDbContext> dbContextFactory;

    public EfCoreProjectStores(IDbContextFactory<ReviewStudioDbContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));

        // All five stores get the same factory, so they reach the same database, each through its
        // own short-lived contexts.
        DataLogs = new EfCoreProjectDataLogStore(dbContextFactory);
        Events = new EfCoreProjectEventStore(dbContextFactory);
        Media = new EfCoreProjectMediaStore(dbContextFactory);
        InspectionEvents = new EfCoreProjectInspectionEventStore(dbContextFactory);
        DataDefinitions = new EfCoreProjectDataDefinitionStore(dbContextFactory);
    }

    public IProjectDataDefinitionStore DataDefinitions { get; }

    public IProjectDataLogStore DataLogs { get; }

    public IProjectEventStore Events { get; }

    public IProjectInspectionEventStore InspectionEvents { get; }

    public IProjectMediaStore Media { get; }

    public async Task EnsureCreatedAsync(CancellationToken cancellationToken = default)
    {
        // Runs on a thread-pool thread. The owned history table is ensured before pending
        // migrations are listed, because EF reads its history table to decide what is pending.
        // MigrateAsync is skipped when nothing is pending.
        Task migrationTask = Task.Run(async () =>
        {
            await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            await ReviewStudioMigrationHistory.EnsureOwnedHistoryTableAsync(db, cancellationToken);

            IReadOnlyList<string> pendingMigrations = (await db.Database.GetPendingMigrationsAsync(cancellationToken)).ToList();
            if (pendingMigrations.Count <= 0)
            {
                return;
            }

            await db.Database.MigrateAsync(cancellationToken);
        }, cancellationToken);

        await migrationTask;

        if (migrationTask.Exception is not null)
        {
            throw migrationTask.Exception;
        }
    }
}

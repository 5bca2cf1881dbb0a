/*
 * Builds a store bundle for one SQLite file. A private service collection registers a singleton
 * context factory with a connection string for that path. The resolved factory is then passed to
 * EfCoreProjectStores. A null, empty or whitespace path throws before anything is built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Data.Sqlite;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class ProjectStoresFactory : IProjectStoresFactory
{
    public async Task<IProjectStores> CreateAsync(string databasePath)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(databasePath);

        ServiceCollection services = new();

        // With pooling off, closing a connection releases the database file instead of keeping it
        // open in the SQLite connection pool.
        string connectionString = new SqliteConnectionStringBuilder
        {
            DataSource = databasePath,
            Pooling = false
        }.ToString();

        services.AddDbContextFactory<ReviewStudioDbContext>(options =>
            {
                options.UseSqlite(connectionString, sqlite =>
                {
                    // Migrations are loaded from the context's own assembly and recorded in a
                    // dedicated history table.
                    sqlite
                        .MigrationsAssembly(typeof(ReviewStudioDbContext).Assembly.FullName)
                        .MigrationsHistoryTable("__ReviewStudioMigrationsHistory");
                });
            },
            ServiceLifetime.Singleton);

        ServiceProvider serviceProvider = services.BuildServiceProvider();

        IDbContextFactory<ReviewStudioDbContext> dbContextFactory =
            serviceProvider.GetRequiredService<IDbContextFactory<ReviewStudioDbContext>>();

        await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync();

        return new EfCoreProjectStores(dbContextFactory);
    }
}

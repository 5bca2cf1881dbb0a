using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// The migration history of a project database lives in its own table, named where the context is
/// configured (ProjectStoresFactory).
/// </summary>
public static class ReviewStudioMigrationHistory
{
    /// <summary>
    /// Creates the configured history table when the database does not have it yet, so pending
    /// migrations are read from it.
    /// </summary>
    public static async Task EnsureOwnedHistoryTableAsync(DbContext db, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(db);

        await db.GetService<IHistoryRepository>().CreateIfNotExistsAsync(cancellationToken);
    }
}

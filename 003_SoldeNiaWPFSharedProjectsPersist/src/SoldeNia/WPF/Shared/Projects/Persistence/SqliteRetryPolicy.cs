using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Tells which failures are worth another attempt: SQLite reporting the database busy or a table
/// locked, also when EF Core wraps that error in its own exception.
/// </summary>
public static class SqliteRetryPolicy
{
    public static bool IsTransient(Exception exception)
    {
        for (Exception? current = exception; current is not null; current = current.InnerException)
        {
            if (current is SqliteException { SqliteErrorCode: raw.SQLITE_BUSY or raw.SQLITE_LOCKED })
            {
                return true;
            }
        }

        return false;
    }
}

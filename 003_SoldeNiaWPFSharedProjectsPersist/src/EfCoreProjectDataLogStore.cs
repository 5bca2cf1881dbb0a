/*
 * Stores timestamped data-log strings through an EF Core context created per call, and reads them
 * back by time. Writes wait on a single static semaphore, retry up to three times with a 25 ms
 * pause when SqliteRetryPolicy classes an exception as transient, and log failures to the event
 * log instead of throwing, so only cancellation reaches the caller. Reads skip the lock, query
 * without tracking, and order by the stored UTC timestamp. ToEntity and ToModel move timestamps
 * between DateTimeOffset and a UTC DateTime column.
 */
using Microsoft.EntityFrameworkCore;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Features.DataLogging.Persistence;
using SoldeNia.WPF.Shared.EventLogs;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class EfCoreProjectDataLogStore : IProjectDataLogStore
{
    private readonly IDbContextFactory<ReviewStudioDbContext> dbContextFactory;

    /// <summary>
    /// Static, so every instance of this store in the process shares the one permit; the read
    /// methods never take it.
    /// </summary>
    private static readonly SemaphoreSlim WriteLock = new(1, 1);

    public EfCoreProjectDataLogStore(IDbContextFactory<ReviewStudioDbContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));
    }

    public async Task AddAsync(DataLog log, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(log);

        // SQLite-friendly single-writer access (prevents "database is locked" on concurrent saves/reads)
        await WriteLock.WaitAsync(cancellationToken);

        try
        {
            const int maxAttempts = 3;

            // A new context is built on each attempt, so a failed save leaves no tracked state
            // behind for the next try.
            for (var attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);
                    db.DataLogs.Add(ToEntity(log));
                    await db.SaveChangesAsync(cancellationToken);
                    return;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            // Reached only after all three attempts hit transient errors; the entry is not saved
            // and callers get no exception.
            EventLogService.WriteEntry($"Database DataLogStore.{nameof(AddAsync)}({log.Data}) failed. Database locked.", EventLogEntryType.Information, 1);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Non-transient errors are logged with the full exception and also swallowed;
            // OperationCanceledException is excluded by the filter and propagates.
            EventLogService.WriteEntry($"Database DataLogStore.{nameof(AddAsync)}({log.Data}) failed.\n{ex}", EventLogEntryType.Error, 1);
        }
        finally
        {
            // Safe to release unconditionally because a cancelled WaitAsync throws before the try
            // is entered, so this runs only when the permit is held.
            WriteLock.Release();
        }
    }

    public async Task AddRangeAsync(IEnumerable<DataLog> logs, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(logs);

        // Materialized before the lock is taken, so the caller's sequence is enumerated once and
        // the same entity list is reused on every attempt.
        var entities = logs
            .Select(ToEntity)
            .ToList();

        // Empty input returns without taking the lock or opening a context.
        if (entities.Count == 0)
        {
            return;
        }

        // SQLite-friendly single-writer access (prevents "database is locked" on concurrent saves/reads)
        await WriteLock.WaitAsync(cancellationToken);

        try
        {
            const int maxAttempts = 3;
            for (var attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);
                    await db.DataLogs.AddRangeAsync(entities, cancellationToken);
                    await db.SaveChangesAsync(cancellationToken);
                    return;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            EventLogService.WriteEntry($"Database DataLogStore.{nameof(AddRangeAsync)}() failed. Database locked.", EventLogEntryType.Information, 1);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            EventLogService.WriteEntry($"Database DataLogStore.{nameof(AddRangeAsync)}() failed.\n{ex}", EventLogEntryType.Error, 1);
        }
        finally
        {
            WriteLock.Release();
        }
    }

    public async Task<IReadOnlyList<DataLog>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        var rows = await db.DataLogs.AsNoTracking().OrderBy(x => x.TimestampUtc)
            .ToListAsync(cancellationToken);

        return rows.Select(ToModel).ToList();
    }

    public async Task<string?> GetDataAtTimeAsync(DateTimeOffset dateTimeOffset, TimeSpan tolerance, CancellationToken cancellationToken = default)
    {
        // The window is inclusive on both sides: a 10:00:00 target with 2 s tolerance covers
        // 09:59:58 through 10:00:02. DateTime.Add throws if the window passes the DateTime range.
        var startUtc = dateTimeOffset.UtcDateTime.Add(-tolerance);
        var endUtc = dateTimeOffset.UtcDateTime.Add(tolerance);

        await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        var candidates = await db.DataLogs
            .AsNoTracking()
            .Where(x => x.TimestampUtc >= startUtc && x.TimestampUtc <= endUtc)
            .OrderBy(x => x.TimestampUtc)
            .ToListAsync(cancellationToken);

        // Ordering by absolute tick distance is stable, and the rows are already in time order, so
        // a tie goes to the earlier row: rows at 09:59:59 and 10:00:01 are both 1 s from 10:00:00,
        // and 09:59:59 wins.
        var closest = candidates
            .OrderBy(x => Math.Abs((x.TimestampUtc - dateTimeOffset.UtcDateTime).Ticks))
            .FirstOrDefault();

        return closest?.Data;

    }

    public async Task<IEnumerable<string?>> GetDistinctDataAtTimeAsync(DateTimeOffset dateTimeOffset, TimeSpan tolerance, CancellationToken cancellationToken = default)
    {
        var startUtc = dateTimeOffset.UtcDateTime.Add(-tolerance);
        var endUtc = dateTimeOffset.UtcDateTime.Add(tolerance);

        await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        var candidates = (await db.DataLogs.AsNoTracking()
                               .Where(x => x.TimestampUtc >= startUtc && x.TimestampUtc <= endUtc)
                               .OrderBy(x => x.TimestampUtc)
                               .ToListAsync(cancellationToken))
            .OrderBy(x => Math.Abs((x.TimestampUtc - dateTimeOffset.UtcDateTime).Ticks));

        // Candidates arrive nearest first, so for each token only the closest row's Data is kept.
        // Rows with no token all share the empty key, so at most one of them survives.
        var uniques = new Dictionary<string, string>();
        foreach (var candidate in candidates)
        {
            var key = ExtractDimensionToken(candidate.Data);
            if (!uniques.ContainsKey(key))
            {
                uniques.Add(key, candidate.Data);
            }
        }

        return uniques.Select(d => d.Value);
    }

    internal static string ExtractDimensionToken(string data)
    {
        // Finds the first '$' followed by one or more non-comma characters and then a comma. For
        // "a,$X1,5" the token is "$X1"; a trailing token with no comma, as in "a,$X1", does not
        // match.
        var match = Regex.Match(data, @"(\$[^,]+),");
        
        if (!match.Success)
        {
            return string.Empty;
        }

        return match.Groups[1].Value;
    }

    public async Task<IReadOnlyList<DataLog>> GetRangeAsync(DateTimeOffset start, DateTimeOffset end, CancellationToken cancellationToken = default)
    {
        var startUtc = start.UtcDateTime;
        var endUtc = end.UtcDateTime;

        await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // Both bounds are inclusive; a start later than end simply yields an empty list.
        var rows = await db.DataLogs
            .AsNoTracking()
            .Where(x => x.TimestampUtc >= startUtc && x.TimestampUtc <= endUtc)
            .OrderBy(x => x.TimestampUtc)
            .ToListAsync(cancellationToken);

        return rows.Select(ToModel).ToList();
    }

    private static DataLogEntity ToEntity(DataLog log) => new()
    {
        Data = log.Data,
        TimestampUtc = log.Timestamp.UtcDateTime,
    };

    /// <summary>
    /// The stored value is marked as UTC so later conversions do not treat it as local time.
    /// </summary>
    private static DataLog ToModel(DataLogEntity entity) => new(DateTime.SpecifyKind(entity.TimestampUtc, DateTimeKind.Utc), entity.Data);
}

/*
 * Stores, updates, deletes and lists event records through an EF Core context created per call.
 * Inserts and updates retry up to three times with a 25 ms pause on exceptions SqliteRetryPolicy
 * classes as transient, then log to the event log instead of throwing. These writes take no shared
 * lock. A positive Id marks a record as persisted: AddAsync writes the saved key back onto the
 * caller's record, and UpdateAsync and DeleteAsync rely on it. Deletes and reads make a single
 * attempt.
 */
using Microsoft.EntityFrameworkCore;
using SoldeNia.WPF.Features.Eventing.Models;
using SoldeNia.WPF.Shared.EventLogs;
using System.Diagnostics;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class EfCoreProjectEventStore : IProjectEventStore
{
    private readonly IDbContextFactory<ReviewStudioDbContext> dbContextFactory;

    public EfCoreProjectEventStore(IDbContextFactory<ReviewStudioDbContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));
    }

    public async Task<EventRecord> AddAsync(EventRecord eventRecord, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(eventRecord);

        try
        {
            const int maxAttempts = 3;

            // Each attempt uses a fresh context, so nothing tracked by a failed save carries over.
            for (var attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);
                    var entity = ToEntity(eventRecord);
                    db.EventRecords.Add(entity);
                    await db.SaveChangesAsync(cancellationToken);
                    // After SaveChanges the entity holds its saved key; it is copied onto the
                    // caller's instance, which is also returned.
                    eventRecord.Id = entity.Id;
                    return eventRecord;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            EventLogService.WriteEntry($"Database EventStore.{nameof(AddAsync)}() failed. Database locked.", EventLogEntryType.Information, 1);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            EventLogService.WriteEntry($"Database EventStore.{nameof(AddAsync)}() failed.\n{ex}", EventLogEntryType.Error, 1);
        }

        // Reached only when every attempt failed or a non-transient error was logged. The record
        // comes back with its Id unchanged, which is the only sign the insert did not happen.
        return eventRecord;
    }

    public async Task DeleteAsync(long id, CancellationToken cancellationToken = default)
    {
        // Ids of zero or below were never saved, so nothing is sent to the database.
        if (id <= 0)
        {
            return;
        }

        await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // Runs one DELETE without loading the row; an unknown id deletes nothing and raises no
        // error.
        await db.EventRecords
            .Where(x => x.Id == id)
            .ExecuteDeleteAsync(cancellationToken);
    }

    public async Task<IReadOnlyList<EventRecord>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);
        var rows = await db.EventRecords
            .AsNoTracking()
            .OrderBy(x => x.TimestampUtc)
            .ToListAsync(cancellationToken);

        return rows.Select(ToModel).ToList();
    }

    public async Task UpdateAsync(EventRecord eventRecord, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(eventRecord);

        // Thrown outside the try, so this precondition always reaches the caller.
        if (eventRecord.Id <= 0)
        {
            throw new InvalidOperationException("Cannot update an event record that has not been persisted.");
        }

        try
        {
            const int maxAttempts = 3;
            for (var attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);
                    // Loaded with tracking so SaveChanges detects the assignments below; the Id
                    // itself is never overwritten.
                    var entity = await db.EventRecords.FirstOrDefaultAsync(x => x.Id == eventRecord.Id, cancellationToken);
                    if (entity is null)
                    {
                        throw new InvalidOperationException($"Event record with id {eventRecord.Id} was not found.");
                    }

                    entity.TimestampUtc = eventRecord.Timestamp.UtcDateTime;
                    entity.Category = eventRecord.Category;
                    entity.EventName = eventRecord.EventName;
                    entity.Severity = eventRecord.Severity;
                    entity.Data = eventRecord.Data;
                    entity.ProjectPlanItem = eventRecord.ProjectPlanItem;

                    await db.SaveChangesAsync(cancellationToken);
                    return;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            EventLogService.WriteEntry($"Database EventStore.{nameof(UpdateAsync)}() failed. Database locked.", EventLogEntryType.Information, 1);
        }
        catch (InvalidOperationException)
        {
            // Placed before the general catch so a missing row, or any other
            // InvalidOperationException, reaches the caller instead of being logged and swallowed.
            throw;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            EventLogService.WriteEntry($"Database EventStore.{nameof(UpdateAsync)}() failed.\n{ex}", EventLogEntryType.Error, 1);
        }
    }

    private static EventRecordEntity ToEntity(EventRecord eventRecord) => new()
    {
        Category = eventRecord.Category,
        Data = eventRecord.Data,
        EventName = eventRecord.EventName,
        Id = eventRecord.Id,
        Severity = eventRecord.Severity,
        TimestampUtc = eventRecord.Timestamp.UtcDateTime,
        ProjectPlanItem = eventRecord.ProjectPlanItem,
    };

    /// <summary>
    /// Id is not a constructor argument, so it is set in the initializer; the UTC kind gives the
    /// DateTimeOffset a zero offset.
    /// </summary>
    private static EventRecord ToModel(EventRecordEntity entity) => new(
        new DateTimeOffset(DateTime.SpecifyKind(entity.TimestampUtc, DateTimeKind.Utc)),
        entity.Category,
        entity.EventName,
        entity.Severity,
        entity.Data,
        entity.ProjectPlanItem)
    {
        Id = entity.Id
    };
}

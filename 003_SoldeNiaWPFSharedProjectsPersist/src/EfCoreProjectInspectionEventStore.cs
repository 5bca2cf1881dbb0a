/*
 * Stores inspection event categories, each with its events, and reads them back as models. A read
 * loads every category with its events in one untracked query and sorts each category's events by
 * Id. A save replaces the whole stored set in one transaction and retries transient SQLite errors.
 * Each event's field list is kept as a compact JSON string array. Save errors go to the event log
 * instead of being thrown, except cancellation.
 */
using Microsoft.EntityFrameworkCore;
using SoldeNia.WPF.Features.Eventing.Models;
using SoldeNia.WPF.Shared.EventLogs;
using System.Diagnostics;
using System.Text.Json;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class EfCoreProjectInspectionEventStore : IProjectInspectionEventStore
{
    /// <summary>
    /// One options instance serves both serializing and deserializing; WriteIndented false writes
    /// FieldsJson without spaces or line breaks, e.g. ["Depth","Speed"].
    /// </summary>
    private static readonly JsonSerializerOptions JsonSerializerOptions = new() { WriteIndented = false };
    private readonly IDbContextFactory<ReviewStudioDbContext> dbContextFactory;

    public EfCoreProjectInspectionEventStore(IDbContextFactory<ReviewStudioDbContext> dbContextFactory) =>
        this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));

    public async Task<IReadOnlyList<InspectionEventCategory>> GetCategoriesAsync(CancellationToken cancellationToken = default)
    {
        await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // Include pulls each category's events into the same query. No ordering is applied to the
        // categories themselves.
        List<InspectionEventCategoryEntity> entities = await db.InspectionEventCategories
            .AsNoTracking()
            .Include(x => x.InspectionEvents)
            .ToListAsync(cancellationToken);

        return entities.Select(ToModel).ToList();
    }

    public async Task SaveCategoriesAsync(IEnumerable<InspectionEventCategory> categories, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(categories);

        // Categories are mapped once, before the retry loop, so each attempt adds the same entity
        // list. An error thrown while mapping reaches the caller and is not logged.
        List<InspectionEventCategoryEntity> entities = categories.Select(ToEntity).ToList();

        try
        {
            // Up to three attempts. After each transient failure, including the last, the loop
            // waits 25 ms, so running out of attempts adds about 75 ms before the Information
            // entry is written.
            for (int attempt = 1; attempt <= 3; attempt++)
            {
                try
                {
                    await using ReviewStudioDbContext db =
                        await dbContextFactory.CreateDbContextAsync(cancellationToken);
                    // If anything throws before CommitAsync, disposing the transaction rolls the
                    // deletes back and the stored set is left unchanged.
                    await using var transaction = await db.Database.BeginTransactionAsync(cancellationToken);

                    // ExecuteDeleteAsync deletes rows directly in the database without loading
                    // them. Events are deleted before their categories. With an empty input both
                    // tables are simply cleared and the change is committed.
                    await db.InspectionEvents.ExecuteDeleteAsync(cancellationToken);
                    await db.InspectionEventCategories.ExecuteDeleteAsync(cancellationToken);

                    if (entities.Count > 0)
                    {
                        await db.InspectionEventCategories.AddRangeAsync(entities, cancellationToken);
                        await db.SaveChangesAsync(cancellationToken);
                    }
                    await transaction.CommitAsync(cancellationToken);
                    return;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            EventLogService.WriteEntry(
                $"Database InspectionEventStore.{nameof(SaveCategoriesAsync)}() failed. Database locked.",
                EventLogEntryType.Information,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            // Reached by non-transient errors, which are logged as Error and swallowed;
            // cancellation is excluded by the filter and reaches the caller.
            EventLogService.WriteEntry(
                $"Database InspectionEventStore.{nameof(SaveCategoriesAsync)}() failed.\n{exception}",
                EventLogEntryType.Error,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
    }

    /// <summary>
    /// Null or blank text gives an empty list, and a stored JSON null does too. Malformed JSON
    /// throws JsonException out of GetCategoriesAsync.
    /// </summary>
    private static IReadOnlyList<string> DeserializeFields(string? fieldsJson)
    {
        if (string.IsNullOrWhiteSpace(fieldsJson))
        {
            return Array.Empty<string>();
        }

        return JsonSerializer.Deserialize<List<string>>(fieldsJson, JsonSerializerOptions) ?? new List<string>();
    }

    private static InspectionEventCategoryEntity ToEntity(InspectionEventCategory category) =>
        new()
        {
            Name = category.Name,
            Icon = category.Icon,
            InspectionEvents = category.InspectionEvents.Select(ToEntity).ToList()
        };

    private static InspectionEventEntity ToEntity(InspectionEvent inspectionEvent) =>
        new()
        {
            Name = inspectionEvent.Name,
            Severity = inspectionEvent.Severity,
            FieldsJson = JsonSerializer.Serialize(inspectionEvent.Fields.ToList(), JsonSerializerOptions),
            TakeStill = inspectionEvent.TakeStill
        };

    /// <summary>
    /// Events are sorted by Id so each category returns them in key order.
    /// </summary>
    private static InspectionEventCategory ToModel(InspectionEventCategoryEntity entity) =>
        new()
        {
            Name = entity.Name,
            Icon = entity.Icon,
            InspectionEvents = entity.InspectionEvents
                .OrderBy(x => x.Id)
                .Select(ToModel)
                .ToList()
        };

    private static InspectionEvent ToModel(InspectionEventEntity entity) =>
        new(
            entity.Name,
            entity.Severity,
            DeserializeFields(entity.FieldsJson),
            entity.TakeStill);
}

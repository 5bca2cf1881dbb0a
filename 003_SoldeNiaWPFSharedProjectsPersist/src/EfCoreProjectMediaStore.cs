/*
 * Records image and video metadata rows and queries them by creation time. Writes first take a
 * process-wide semaphore. Each attempt opens a fresh context, and transient SQLite failures are
 * retried up to three times. Failures go to the event log instead of being thrown, except
 * cancellation. Reads take no lock, run untracked queries ordered by creation time and map rows
 * back to models with timestamps marked UTC.
 */
using Microsoft.EntityFrameworkCore;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.EventLogs;
using System.Diagnostics;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class EfCoreProjectMediaStore : IProjectMediaStore
{
    /// <summary>
    /// Static, so one gate covers every instance in the process, including stores for different
    /// database files. Only one write runs at a time, and reads never wait on it.
    /// </summary>
    private static readonly SemaphoreSlim WriteLock = new(1, 1);
    private readonly IDbContextFactory<ReviewStudioDbContext> dbContextFactory;

    public EfCoreProjectMediaStore(IDbContextFactory<ReviewStudioDbContext> dbContextFactory) =>
        this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));

    public async Task AddImageAsync(ImageInfo image, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(image);

        // The wait comes before the try, so a cancelled wait throws without reaching the finally
        // and never releases a slot it did not take.
        await WriteLock.WaitAsync(cancellationToken);
        try
        {
            // Each attempt gets a new context and a newly mapped entity, so an entity tracked
            // during a failed attempt is not carried into the next one. A transient failure waits
            // 25 ms before the next attempt, and the third failure waits too.
            for (int attempt = 1; attempt <= 3; attempt++)
            {
                try
                {
                    await using ReviewStudioDbContext db =
                        await dbContextFactory.CreateDbContextAsync(cancellationToken);

                    db.Images.Add(ToEntity(image));
                    await db.SaveChangesAsync(cancellationToken);
                    return;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            // Reached only when all three attempts failed transiently. This is logged as
            // Information, and the method returns normally.
            EventLogService.WriteEntry(
                $"Database MediaStore.{nameof(AddImageAsync)}({image.Path}) failed. Database locked.",
                EventLogEntryType.Information,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            // Any other failure is logged as Error with the full exception and then swallowed.
            // OperationCanceledException does not pass the filter and propagates, and the finally
            // still releases the lock.
            EventLogService.WriteEntry(
                $"Database MediaStore.{nameof(AddImageAsync)}({image.Path}) failed.\n{exception}",
                EventLogEntryType.Error,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
        finally
        {
            WriteLock.Release();
        }
    }

    /// <summary>
    /// Follows the same locking, retry and logging flow as AddImageAsync, but inserts a video row.
    /// </summary>
    public async Task AddVideoAsync(VideoInfo video, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(video);

        await WriteLock.WaitAsync(cancellationToken);
        try
        {
            for (int attempt = 1; attempt <= 3; attempt++)
            {
                try
                {
                    await using ReviewStudioDbContext db =
                        await dbContextFactory.CreateDbContextAsync(cancellationToken);

                    db.Videos.Add(ToEntity(video));
                    await db.SaveChangesAsync(cancellationToken);
                    return;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            EventLogService.WriteEntry(
                $"Database MediaStore.{nameof(AddVideoAsync)}({video.Path}) failed. Database locked.",
                EventLogEntryType.Information,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            EventLogService.WriteEntry(
                $"Database MediaStore.{nameof(AddVideoAsync)}({video.Path}) failed.\n{exception}",
                EventLogEntryType.Error,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
        finally
        {
            WriteLock.Release();
        }
    }

    public async Task<ImageInfo?> GetFirstImageAsync(CancellationToken cancellationToken = default)
    {
        await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // Returns the image with the earliest CreatedUtc, or null when there are no images.
        ImageInfoEntity? entity = await db.Images
            .AsNoTracking()
            .OrderBy(x => x.CreatedUtc)
            .FirstOrDefaultAsync(cancellationToken);

        return entity is null ? null : ToModel(entity);
    }

    public async Task<VideoInfo?> GetFirstVideoAsync(CancellationToken cancellationToken = default)
    {
        await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        VideoInfoEntity? entity = await db.Videos
            .AsNoTracking()
            .OrderBy(x => x.CreatedUtc)
            .FirstOrDefaultAsync(cancellationToken);

        return entity is null ? null : ToModel(entity);
    }

    public async Task<IReadOnlyList<ImageInfo>> GetImagesAsync(CancellationToken cancellationToken = default)
    {
        await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        List<ImageInfoEntity> entities = await db.Images
            .AsNoTracking()
            .OrderBy(x => x.CreatedUtc)
            .ToListAsync(cancellationToken);

        return entities.Select(ToModel).ToList();
    }

    public async Task<ImageInfo?> GetImageAtTimeAsync(
        DateTimeOffset dateTimeOffset,
        int channel,
        TimeSpan tolerance,
        CancellationToken cancellationToken = default)
    {
        // We want to find the closest image to the given time within the tolerance
        DateTime targetUtc = dateTimeOffset.UtcDateTime;
        // The window includes both ends: a target of 10:00:00 with a 2 s tolerance spans 09:59:58
        // to 10:00:02. With a negative tolerance, start is later than end, nothing matches and the
        // result is null.
        DateTime startUtc = targetUtc.Add(-tolerance);
        DateTime endUtc = targetUtc.Add(tolerance);

        await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // Only the channel and window filters run in the database; the closeness ranking below
        // runs in memory. OrderBy is stable and the candidates are already sorted by time, so a
        // tie goes to the earlier image. Images at 09:59:59 and 10:00:01 are each 1 s from
        // 10:00:00, and the first one is returned.
        List<ImageInfoEntity> candidates = await db.Images
            .AsNoTracking()
            .Where(x => x.CreatedUtc >= startUtc && x.CreatedUtc <= endUtc && x.ChannelNumber == channel)
            .OrderBy(x => x.CreatedUtc)
            .ToListAsync(cancellationToken);

        // Find closest by time difference
        ImageInfoEntity? entity = candidates
            .OrderBy(x => Math.Abs((x.CreatedUtc - targetUtc).Ticks))
            .FirstOrDefault();

        return entity is null ? null : ToModel(entity);
    }

    public async Task<IReadOnlyList<VideoInfo>> GetVideosAsync(CancellationToken cancellationToken = default)
    {
        await using ReviewStudioDbContext db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        List<VideoInfoEntity> entities = await db.Videos
            .AsNoTracking()
            .OrderBy(x => x.CreatedUtc)
            .ToListAsync(cancellationToken);

        return entities.Select(ToModel).ToList();
    }

    /// <summary>
    /// Uses the same lock and retry flow. Only the stored duration is rewritten. If no row matches,
    /// nothing is saved and nothing is logged.
    /// </summary>
    public async Task UpdateVideoAsync(VideoInfo video, CancellationToken cancellationToken = default)
    {
        await WriteLock.WaitAsync(cancellationToken);
        try
        {
            for (int attempt = 1; attempt <= 3; attempt++)
            {
                try
                {
                    await using ReviewStudioDbContext db =
                        await dbContextFactory.CreateDbContextAsync(cancellationToken);

                    // Every video row is loaded. The first row whose path, channel and session all
                    // equal the given video's is then chosen in memory.
                    var entity = (await db.Videos.ToListAsync(cancellationToken))
                        .FirstOrDefault(x => x.Path == video.Path && x.ChannelNumber == video.ChannelNumber &&
                                             x.SessionId == video.SessionId);
                    if (entity != null)
                    {
                        entity.DurationTicks = video.Duration.Ticks;
                        await db.SaveChangesAsync(cancellationToken);
                    }
                    return;
                }
                catch (Exception ex) when (SqliteRetryPolicy.IsTransient(ex))
                {
                    await Task.Delay(25, cancellationToken);
                }
            }

            EventLogService.WriteEntry(
                $"Database MediaStore.{nameof(UpdateVideoAsync)}({video.Path}) failed. Database locked.",
                EventLogEntryType.Information,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            EventLogService.WriteEntry(
                $"Database MediaStore.{nameof(UpdateVideoAsync)}({video.Path}) failed.\n{exception}",
                EventLogEntryType.Error,
                EventLogDatabaseBehaviour.DisableIfFailure);
        }
        finally
        {
            WriteLock.Release();
        }
    }

    /// <summary>
    /// UtcDateTime converts before the offset is dropped, so 12:00 at +02:00 is stored as 10:00.
    /// </summary>
    private static ImageInfoEntity ToEntity(ImageInfo image) =>
        new()
        {
            Path = image.Path,
            ChannelNumber = image.ChannelNumber,
            CreatedUtc = image.Created.UtcDateTime
        };

    /// <summary>
    /// Duration is stored as a tick count, so TimeSpan.FromTicks in ToModel gives back exactly the
    /// same value.
    /// </summary>
    private static VideoInfoEntity ToEntity(VideoInfo video) =>
        new()
        {
            Path = video.Path,
            ChannelNumber = video.ChannelNumber,
            DurationTicks = video.Duration.Ticks,
            SessionId = video.SessionId,
            CreatedUtc = video.Created.UtcDateTime
        };

    private static ImageInfo ToModel(ImageInfoEntity entity)
    {
        // The stored value may be read back with an unspecified kind. Marking it Utc makes the
        // DateTimeOffset constructor use offset zero instead of the machine's local offset.
        var createdUtc = DateTime.SpecifyKind(entity.CreatedUtc, DateTimeKind.Utc);
        return new ImageInfo
        {
            Path = entity.Path,
            ChannelNumber = entity.ChannelNumber,
            Created = new DateTimeOffset(createdUtc)
        };
    }

    private static VideoInfo ToModel(VideoInfoEntity entity)
    {
        var createdUtc = DateTime.SpecifyKind(entity.CreatedUtc, DateTimeKind.Utc);
        return new VideoInfo
        {
            Path = entity.Path,
            ChannelNumber = entity.ChannelNumber,
            Duration = TimeSpan.FromTicks(entity.DurationTicks),
            SessionId = entity.SessionId,
            Created = new DateTimeOffset(createdUtc)
        };
    }
}

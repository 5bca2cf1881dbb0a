/*
 * Exposes one DbSet per table that the migrations create. Each property calls Set<T>() and so
 * gives the context's set for that entity type. The options handed to the constructor decide the
 * provider and the database it opens.
 */
using Microsoft.EntityFrameworkCore;
using SoldeNia.WPF.Features.DataLogging.Persistence;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// The tables of one project database; the schema comes from the migrations beside it.
/// </summary>
public sealed class ReviewStudioDbContext : DbContext
{
    public ReviewStudioDbContext(DbContextOptions<ReviewStudioDbContext> options)
        : base(options)
    {
    }

    public DbSet<DataLogEntity> DataLogs => Set<DataLogEntity>();

    public DbSet<EventRecordEntity> EventRecords => Set<EventRecordEntity>();

    public DbSet<ImageInfoEntity> Images => Set<ImageInfoEntity>();

    public DbSet<InspectionEventCategoryEntity> InspectionEventCategories => Set<InspectionEventCategoryEntity>();

    public DbSet<InspectionEventEntity> InspectionEvents => Set<InspectionEventEntity>();

    public DbSet<VideoInfoEntity> Videos => Set<VideoInfoEntity>();
}

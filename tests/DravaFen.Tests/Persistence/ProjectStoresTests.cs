/*
 * Exercises the project stores against a real SQLite file for each test: xUnit calls
 * InitializeAsync before each test to create the stores and schema, and DisposeAsync afterwards to
 * delete the file. The tests cover repeated schema creation, data logs read in time order and by
 * nearest time, adding, updating and deleting event records, replacing the event catalogue whole
 * with rollback on failure, and the media index.
 */
using Microsoft.Data.Sqlite;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Features.Eventing.Models;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Projects.Persistence;
using Xunit;

namespace DravaFen.Tests.Persistence;

/// <summary>
/// Each test opens its own project database in a temporary file, as the program does.
/// </summary>
public sealed class ProjectStoresTests : IAsyncLifetime
{
    static readonly DateTimeOffset T0 = new(2026, 1, 2, 10, 0, 0, TimeSpan.FromHours(2));

    /// <summary>
    /// A fresh GUID for each test instance keeps concurrently running tests off each other's
    /// database file.
    /// </summary>
    readonly string databasePath = Path.Combine(Path.GetTempPath(), $"dravafen-{Guid.NewGuid():N}.db");
    IProjectStores stores;

    public async Task InitializeAsync()
    {
        stores = await new ProjectStoresFactory().CreateAsync(databasePath);
        await stores.EnsureCreatedAsync();
    }

    public Task DisposeAsync()
    {
        File.Delete(databasePath);
        return Task.CompletedTask;
    }

    [Fact]
    public async Task OpeningCreatesTheSchemaOnceUnderTheOwnHistoryTable()
    {
        // InitializeAsync has already created the schema, so this second call must leave exactly
        // one row in the history table counted below.
        await stores.EnsureCreatedAsync();

        using SqliteConnection connection = new($"Data Source={databasePath};Pooling=False");
        connection.Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT COUNT(*) FROM __ReviewStudioMigrationsHistory";
        // SQLite returns COUNT(*) as a boxed long, so the expected value is 1L; a boxed int would
        // not compare equal.
        Assert.Equal(1L, command.ExecuteScalar());
        Assert.Empty(await stores.DataLogs.GetAllAsync());
    }

    [Fact]
    public async Task DataLogsComeBackInTimeOrderAndByNearestTime()
    {
        await stores.DataLogs.AddAsync(new DataLog(T0.AddSeconds(1.5), "B,$X1,6"));
        await stores.DataLogs.AddRangeAsync(new[]
        {
            new DataLog(T0.AddSeconds(1), "A,$X1,5"),
            new DataLog(T0.AddSeconds(1.2), "C,$X2,7"),
            new DataLog(T0.AddSeconds(9), "D,$X1,8"),
        });

        IReadOnlyList<DataLog> all = await stores.DataLogs.GetAllAsync();
        // Insertion order was B, A, C, D at 1.5, 1, 1.2 and 9 s; reading back sorts by time to A,
        // C, B, D, whichever of AddAsync or AddRangeAsync stored each row.
        Assert.Equal(new[] { "A,$X1,5", "C,$X2,7", "B,$X1,6", "D,$X1,8" }, all.Select(x => x.Data));
        Assert.Equal(T0.AddSeconds(1), all[0].Timestamp);
        // The range T0 to T0+2 s holds A, C and B; D at 9 s falls outside.
        Assert.Equal(3, (await stores.DataLogs.GetRangeAsync(T0, T0.AddSeconds(2))).Count);

        TimeSpan tolerance = TimeSpan.FromSeconds(2);
        // At 1.4 s the distances are B 0.1 s, C 0.2 s and A 0.4 s, so B is nearest.
        Assert.Equal("B,$X1,6", await stores.DataLogs.GetDataAtTimeAsync(T0.AddSeconds(1.4), tolerance));
        // At 5 s the nearest rows, B (3.5 s away) and D (4 s away), both exceed the 2 s tolerance,
        // so no data comes back.
        Assert.Null(await stores.DataLogs.GetDataAtTimeAsync(T0.AddSeconds(5), tolerance));
        // The expected pair fits one nearest row for each second comma field: for $X1, A at 0.1 s
        // beats B at 0.6 s, and $X2 has only C. The result is sorted because its order is not
        // asserted.
        Assert.Equal(
            new[] { "A,$X1,5", "C,$X2,7" },
            (await stores.DataLogs.GetDistinctDataAtTimeAsync(T0.AddSeconds(0.9), tolerance)).OrderBy(x => x));
    }

    [Fact]
    public async Task AnEventRecordIsAddedUpdatedAndDeleted()
    {
        EventRecord added = await stores.Events.AddAsync(new EventRecord(T0, "Anomaly", "Debris", default, "near riser", null));
        Assert.True(added.Id > 0);

        // A new record object carrying the stored Id replaces the time, data and plan item.
        await stores.Events.UpdateAsync(new EventRecord(T0.AddMinutes(1), "Anomaly", "Debris", default, "cleared", "Dive 2") { Id = added.Id });
        EventRecord stored = Assert.Single(await stores.Events.GetAllAsync());
        Assert.Equal((added.Id, "cleared", "Dive 2", T0.AddMinutes(1)), (stored.Id, stored.Data, stored.ProjectPlanItem, stored.Timestamp));

        await stores.Events.DeleteAsync(added.Id);
        Assert.Empty(await stores.Events.GetAllAsync());
    }

    /// <summary>
    /// 0 is the Id of a record never added, and 42 matches no row in the empty database; both must
    /// be refused with InvalidOperationException.
    /// </summary>
    [Theory]
    [InlineData(0)]
    [InlineData(42)]
    public async Task UpdatingAnEventRecordThatWasNeverSavedThrows(long id)
    {
        EventRecord record = new(T0, "Anomaly", "Debris", default, "", null) { Id = id };

        await Assert.ThrowsAsync<InvalidOperationException>(() => stores.Events.UpdateAsync(record));
    }

    [Fact]
    public async Task TheEventCatalogueIsSavedWholeAndReadBack_AndAFailedSaveKeepsIt()
    {
        await stores.InspectionEvents.SaveCategoriesAsync(new[] { Category("Old", "Gone") });
        // The second save replaces the catalogue whole, so the Old category from the first save
        // must be gone.
        await stores.InspectionEvents.SaveCategoriesAsync(new[] { Category("Pipeline", "Free span", "Crossing") });

        InspectionEventCategory category = Assert.Single(await stores.InspectionEvents.GetCategoriesAsync());
        Assert.Equal(("Pipeline", "pipe.png"), (category.Name, category.Icon));
        Assert.Equal(new[] { "Free span", "Crossing" }, category.InspectionEvents.Select(x => x.Name));
        Assert.Equal(new[] { "Length", "Height" }, category.InspectionEvents[0].Fields);
        Assert.True(category.InspectionEvents[0].TakeStill);
        Assert.False(category.InspectionEvents[1].TakeStill);

        // A save that fails after its deletes keeps the catalogue it was to replace.
        using (SqliteConnection connection = new($"Data Source={databasePath};Pooling=False"))
        {
            connection.Open();
            using SqliteCommand command = connection.CreateCommand();
            // The trigger aborts the insert of the category named Refused, which comes after the
            // save has deleted the stored catalogue.
            command.CommandText = "CREATE TRIGGER Refuse BEFORE INSERT ON InspectionEventCategories WHEN NEW.Name = 'Refused' BEGIN SELECT RAISE(ABORT, 'refused'); END";
            command.ExecuteNonQuery();
        }
        // This call is awaited outside any throw assertion, so the failed save must not surface an
        // exception, and the check below requires its deletes to be undone.
        await stores.InspectionEvents.SaveCategoriesAsync(new[] { Category("Refused", "Anode") });
        Assert.Equal("Pipeline", Assert.Single(await stores.InspectionEvents.GetCategoriesAsync()).Name);

        static InspectionEventCategory Category(string name, params string[] events) => new()
        {
            Name = name,
            Icon = "pipe.png",
            InspectionEvents = events.Select((x, i) => new InspectionEvent(x, default, new[] { "Length", "Height" }, i == 0)).ToList()
        };
    }

    [Fact]
    public async Task TheMediaIndexFindsImagesByTimeAndUpdatesVideoDurations()
    {
        await stores.Media.AddImageAsync(new ImageInfo { Path = "b.png", ChannelNumber = 1, Created = T0.AddSeconds(3) });
        await stores.Media.AddImageAsync(new ImageInfo { Path = "a.png", ChannelNumber = 1, Created = T0 });
        await stores.Media.AddImageAsync(new ImageInfo { Path = "c.png", ChannelNumber = 2, Created = T0.AddSeconds(2) });

        Assert.Equal("a.png", (await stores.Media.GetFirstImageAsync()).Path);
        // Channel 1 within 5 s of T0+2 s holds a.png (2 s away) and b.png (1 s away), so b.png
        // wins; c.png sits at exactly T0+2 s but is on channel 2.
        Assert.Equal("b.png", (await stores.Media.GetImageAtTimeAsync(T0.AddSeconds(2), 1, TimeSpan.FromSeconds(5))).Path);
        Assert.Null(await stores.Media.GetImageAtTimeAsync(T0.AddSeconds(2), 3, TimeSpan.FromSeconds(5)));

        Guid session = Guid.NewGuid();
        await stores.Media.AddVideoAsync(new VideoInfo { Path = "v.mp4", ChannelNumber = 1, SessionId = session, Created = T0 });
        // The update omits Created, yet the stored video keeps T0 while taking the new duration.
        await stores.Media.UpdateVideoAsync(new VideoInfo { Path = "v.mp4", ChannelNumber = 1, SessionId = session, Duration = TimeSpan.FromMinutes(3) });

        VideoInfo video = Assert.Single(await stores.Media.GetVideosAsync());
        Assert.Equal((TimeSpan.FromMinutes(3), T0), (video.Duration, video.Created));
    }
}

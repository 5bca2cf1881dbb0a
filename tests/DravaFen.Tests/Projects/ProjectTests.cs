/*
 * Runs whole project workflows in temporary directories. The constructor wires an events service
 * and a project initialization service to one settable clock, one plan, one grid path source and
 * one project context, with a dispatcher that runs actions at once. The tests open a project and
 * check its database, plan and repaired media, save and filter events, and run an inspection that
 * logs media, records audio and updates the recent list.
 */
using DravaFen.Features.AudioInput;
using DravaFen.Features.Inspector;
using DravaFen.Features.Projects;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Features.Eventing.ViewModels;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.Projects.Persistence;
using SoldeNia.WPF.Shared.TimeSource;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.Projects;

/// <summary>
/// A project opens in a temporary directory, joined as the program joins it: the grid's base
/// directory opens it, and the events, the plan and the project context get its stores.
/// </summary>
public sealed class ProjectTests : IDisposable
{
    static readonly DateTimeOffset T0 = new(2026, 3, 4, 9, 30, 0, TimeSpan.Zero);

    /// <summary>
    /// Each test gets its own directory; Dispose deletes it with everything inside.
    /// </summary>
    readonly string directory = Path.Combine(Path.GetTempPath(), $"dravafen-project-{Guid.NewGuid():N}");
    readonly Clock clock = new();
    readonly ProjectContext projectContext = new();
    readonly ProjectPlanVM plan = new();
    readonly GridPathSourceService gridPaths = new();
    readonly EventsService eventsService;
    readonly ProjectInitializationService initialization;

    public ProjectTests()
    {
        eventsService = new EventsService(clock, plan, null);
        // Inline runs dispatched work on the calling thread, so state it changes can be asserted
        // as soon as the awaited call returns.
        initialization = new ProjectInitializationService(projectContext, new Inline(), null, eventsService, gridPaths, plan, new ProjectMediaRepairService());
    }

    public void Dispose() => Directory.Delete(directory, true);

    [Fact]
    public async Task Opening_CreatesTheDatabase_ListsThePlan_AndMendsAnUnfinishedRecording()
    {
        Directory.CreateDirectory(Path.Combine(directory, "Dive 1"));
        string video = Path.Combine(directory, "Dive 1", "cam1.mp4");
        File.WriteAllText(video, "");
        // The empty file's last write is 12 minutes after the Created time recorded below.
        File.SetLastWriteTimeUtc(video, T0.UtcDateTime.AddMinutes(12));
        // The database is filled through its own stores before InitializeAsync opens the project.
        IProjectStores before = await new ProjectStoresFactory().CreateAsync(Path.Combine(directory, ProjectInitializationService.DatabaseFileName));
        await before.EnsureCreatedAsync();
        // The path is stored relative to the project directory.
        await before.Media.AddVideoAsync(new VideoInfo { Path = Path.Combine("Dive 1", "cam1.mp4"), ChannelNumber = 1, Created = T0, SessionId = Guid.NewGuid() });
        // This is an absolute path to a file that does not exist.
        await before.Media.AddVideoAsync(new VideoInfo { Path = Path.Combine(directory, "gone.mp4"), ChannelNumber = 2, Created = T0 });

        await initialization.InitializeAsync(directory);

        Assert.NotNull(projectContext.Stores);
        Assert.Equal(Path.GetFileName(directory), projectContext.ProjectName);
        Assert.Equal(new[] { "Dive 1" }, plan.Directories);
        var videos = await projectContext.Stores.Media.GetVideosAsync();
        // The expected values trace as the first file's last write minus its Created time, T0+12
        // min − T0 = 12 min, while the missing file's duration stays zero.
        Assert.Equal(new[] { TimeSpan.FromMinutes(12), TimeSpan.Zero }, videos.Select(v => v.Duration));
    }

    [Fact]
    public async Task ACategoryAndAnEvent_AreSavedToTheProjectDatabase_AndReadBack()
    {
        await initialization.InitializeAsync(directory);
        // The padded name must be stored trimmed, as the read-back below expects "Anomalies".
        var vm = new EventsVM(eventsService, null) { NewCategoryName = " Anomalies ", NewCategoryIcon = "warning" };

        await vm.AddCategoryAsync();
        vm.SelectedCategory = vm.Categories.Single();
        vm.NewEventName = "Free span";
        // The list is split on commas and trimmed, and its empty trailing entry is dropped, giving
        // Length and Height.
        vm.NewEventFields = "Length, Height,";
        vm.NewEventTakeStill = true;
        await vm.AddEventAsync();

        // A separate factory on the same file shows that the catalogue reached disk, not just the
        // view model.
        IProjectStores reopened = await new ProjectStoresFactory().CreateAsync(Path.Combine(directory, ProjectInitializationService.DatabaseFileName));
        var category = Assert.Single(await reopened.InspectionEvents.GetCategoriesAsync());
        Assert.Equal(("Anomalies", "warning"), (category.Name, category.Icon));
        var template = Assert.Single(category.InspectionEvents);
        Assert.Equal(("Free span", true), (template.Name, template.TakeStill));
        Assert.Equal(new[] { "Length", "Height" }, template.Fields);
    }

    [Fact]
    public async Task TheFilter_KeepsTheEventsOfTheText_TheCategoryAndTheDays()
    {
        await initialization.InitializeAsync(directory);
        var vm = new EventsVM(eventsService, null) { NewCategoryName = "Anomalies" };
        await vm.AddCategoryAsync();
        vm.SelectedCategory = vm.Categories[0];
        vm.NewEventName = "Free span";
        await vm.AddEventAsync();
        // Every event logged below is stored under the plan item created here.
        plan.CreateDirectory("KP 12");
        clock.Time = T0;
        // "Free span" is a template in the Anomalies category, so this event takes that category;
        // "Anode" below matches no template and is saved with an empty category.
        await eventsService.LogEventAsync("Free span", "Length 4 m");
        clock.Time = T0.AddDays(2);
        await eventsService.LogEventAsync("Anode", "Depleted");
        await eventsService.LogEventAsync("Free span", "Length 9 m");

        Assert.Equal(3, vm.FilteredEvents.Count);
        vm.FilterCategory = "Anomalies";
        // Text matching ignores case, so "length" keeps both Length entries.
        vm.FilterText = "length";
        Assert.Equal(new[] { "Length 4 m", "Length 9 m" }, vm.FilteredEvents.Select(e => e.Data));
        // A lower bound one day after T0 drops the first event, which was logged at T0.
        vm.FilterFrom = T0.AddDays(1).LocalDateTime;
        Assert.Equal("Length 9 m", Assert.Single(vm.FilteredEvents).Data);
        vm.FilterCategory = null;
        vm.FilterText = "DEPLETED";
        // DEPLETED matches the Anode event at T0+2 days, but the upper bound T0 excludes it.
        vm.FilterTo = T0.LocalDateTime;
        Assert.Empty(vm.FilteredEvents);

        var saved = await projectContext.Stores.Events.GetAllAsync();
        Assert.Equal(new[] { "Anomalies", "", "Anomalies" }, saved.Select(e => e.Category));
        Assert.All(saved, e => Assert.Equal("KP 12", e.ProjectPlanItem));
    }

    [Fact]
    public async Task AnInspection_OpensItsProject_LogsAPhotoAndAVideo_AndIsListedFirstAmongTheRecent()
    {
        var recent = new RecentInspectionService();
        recent.Add(Path.Combine(directory, "earlier"));
        // The inspection records the remote audio input's link, on the file it opened.
        var remoteAudio = new MPLink();
        string diver = Path.Combine(directory, "diver.wav");
        await new RemoteAudioInputVM(remoteAudio).OpenAsync(diver);
        Assert.Equal((true, diver), (remoteAudio.IsStarted, remoteAudio.GetAddress()));
        var audio = new InspectorAudioService(clock, remoteAudio) { SaveAsSeparateFile = true };
        var inspector = new InspectorService(audio, recent, eventsService, gridPaths);
        var images = new ImageLoggingService(null, projectContext, clock);
        var videos = new InspectionVideoLoggingService(gridPaths, projectContext);
        // StartInspection returns no task, so the project switch is awaited through
        // ProjectChanged; TrySetResult tolerates the event firing more than once.
        var opened = new TaskCompletionSource();
        projectContext.ProjectChanged += (s, e) => opened.TrySetResult();
        string inspection = Path.Combine(directory, "Inspection 7");
        clock.Time = T0;

        inspector.StartInspection(inspection);
        // The 30-second cap makes a missing event fail the test instead of hanging it.
        await opened.Task.WaitAsync(TimeSpan.FromSeconds(30));
        // The still is given by absolute path and must be stored relative to the inspection, with
        // the clock time as Created.
        await images.LogImageAsync(new PictureSavedEventArgs { SavedFile = new FileInfo(Path.Combine(inspection, "still.jpg")), ChannelNumber = 2 });
        await videos.LogVideoAsync(new VideoInfo { Path = Path.Combine(inspection, "cam1.mp4"), ChannelNumber = 1, Created = T0 });
        inspector.EndInspection();

        Assert.Equal(inspection, projectContext.ProjectDirectory);
        Assert.True(File.Exists(Path.Combine(inspection, ProjectInitializationService.DatabaseFileName)));
        var image = Assert.Single(await projectContext.Stores.Media.GetImagesAsync());
        Assert.Equal(("still.jpg", 2, T0), (image.Path, image.ChannelNumber, image.Created));
        Assert.Equal("cam1.mp4", Assert.Single(await projectContext.Stores.Media.GetVideosAsync()).Path);
        // The audio file name carries the clock time, T0.
        Assert.True(File.Exists(Path.Combine(inspection, "Audio_20260304_093000.wav")));
        // The newest inspection is listed first, ahead of the entry seeded at the start.
        Assert.Equal(new[] { inspection, Path.Combine(directory, "earlier") }, recent.RecentInspections);
        Assert.False(inspector.IsInspectionStarted);
        // The list is saved with the settings and restored in place.
        var settings = new JSONFileCRUD(directory);
        settings.Update(recent);
        // The variable is typed as ISetting so that ApplySettingsAsync is called through that
        // interface.
        ISetting restored = new RecentInspectionService();
        await restored.ApplySettingsAsync(settings.Read(typeof(RecentInspectionService), 0));
        Assert.Equal(recent.RecentInspections, ((RecentInspectionService)restored).RecentInspections);
    }

    /// <summary>
    /// A time source whose Now returns whatever Time was last set, starting at T0, so tests control
    /// each timestamp.
    /// </summary>
    sealed class Clock : ITimeSourceService
    {
        public DateTimeOffset Time { get; set; } = T0;

        public DateTimeOffset Now() => Time;
    }

    /// <summary>
    /// A dispatcher that runs each action synchronously on the caller's thread.
    /// </summary>
    sealed class Inline : IDispatcher
    {
        public void Invoke(Action action) => action();
    }
}

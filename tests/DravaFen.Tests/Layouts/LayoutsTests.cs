/*
 * Tests the grid features: priority video assignment, saving and reloading a grid layout,
 * synchronized multi-channel recording, and multi-channel framegrabs. Each test builds its
 * services by hand. Files go into a temp folder unique to the instance, which Dispose removes. Now
 * gives a clock that moves one second forward on every reading, so successive generated file names
 * differ. Recorders and framegrabbers get PathParsingService instances that name files from a
 * channel name and that clock, and GridMode builds the grid-mode tracker switched through its own
 * command.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using DravaFen.API.Interfaces;
using DravaFen.Features.Grid;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Infrastructure.Licensing;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.SubCUI.Controls;
using Xunit;
using static DravaFen.Tests.Recording.RecordingTests;
using static DravaFen.Tests.Stills.StillsTests;

namespace DravaFen.Tests.Layouts;

public sealed class LayoutsTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets its own folder.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Counter behind Now, incremented with Interlocked because the framegrabs of several channels
    /// may read the clock at once.
    /// </summary>
    private int tick;

    public void Dispose()
    {
        // An IOException while deleting is swallowed, so cleanup never fails a test.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public void PriorityVideos_AreAssignedForTheChannelsThereAre_NoneActiveWithoutALicence()
    {
        PriorityVideo[] videos = [new() { ID = 2 }, new() { ID = 1 }];
        // Two videos given in ID order 2, 1; with no licence granted, assignment must leave none
        // of them active.
        var service = new PriorityVideoService(new GlobalSettingsVM(), new SKUVM(new LicenseService(new Uri("http://127.0.0.1:9/"))), videos, new Inline());
        PriorityVideo changed = null;
        service.PriorityVideoChanged += (s, video) => changed = video;

        service.AssignPriorityVideos();
        // Assignment sorts the videos by ID, so the list given as 2, 1 reads 1, 2.
        Assert.Equal([1, 2], service.Videos.Select(video => video.ID));
        Assert.Equal((0, null, false), (service.ActiveVideosLength, service.PriorityVideo, videos[0].IsActive));
        // Capture and the one-time input (the locator's own properties, on a locator whose constructor has not run) have none to act on.
        var locator = (ViewModelLocator)RuntimeHelpers.GetUninitializedObject(typeof(ViewModelLocator));
        typeof(ViewModelLocator).GetField("priorityVideoService", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(locator, service);
        Assert.Null(locator.MediaCaptureService);
        Assert.Null(locator.PresentationInputVM);
        // Setting the priority explicitly works even with no video active, and raises
        // PriorityVideoChanged with that video.
        service.SetPriorityVideoCmd.Execute(videos[0]);

        Assert.Same(videos[0], service.PriorityVideo);
        Assert.Same(videos[0], changed);
    }

    [Fact]
    public void AGridLayout_IsSavedAndLoadedBack_AsTheStartupLayout()
    {
        var settings = new JSONFileCRUD(folder);
        SnapItem[] tiles = [new() { Id = 1, Width = 480, Height = 270 }, new() { Id = 2, Width = 480, Height = 270 }];
        var layout = new GridLayout { Items = [.. tiles] };
        (tiles[1].X, tiles[1].Y) = (960, 540);
        Assert.True(layout.CanSaveStartup);
        layout.SaveAsStartup(settings);

        // Reopened tiles match saved ones by Id. Tile 2 takes its saved position and size, tile 1
        // its saved zero X, and tile 3, which was never saved, keeps its X of 5.
        SnapItem[] reopened = [new() { Id = 1 }, new() { Id = 2 }, new() { Id = 3, X = 5 }];
        Assert.True(new GridLayout { Items = [.. reopened] }.LoadStartup(settings));

        Assert.Equal((960d, 540d, 480d, 270d), (reopened[1].X, reopened[1].Y, reopened[1].Width, reopened[1].Height));
        Assert.Equal((0d, 5d), (reopened[0].X, reopened[2].X));
        // A folder with no saved startup layout makes LoadStartup return false.
        Assert.False(new GridLayout().LoadStartup(new JSONFileCRUD(Path.Combine(folder, "none"))));
    }

    [Fact]
    public async Task ASyncedRecording_StartsAndStopsEveryChannel_AndGridRecordingVMHearsOfIt()
    {
        // The directory template names a folder after the clock's year, and the file template
        // joins the time, an "@" and the channel name.
        var paths = new GridPathSourceService() { BaseDirectory = folder, DirectoryTemplate = "${yyyy}", FilenameTemplate = "${HH}${mm}${ss}@${channelname}" };
        var grabber = Framegrabber(paths);
        SoldeNiaRecorder[] channels = [Recorder("Port"), Recorder("Starboard")];
        // The recorder reads this list live, so clearing it later stands for the licence
        // withdrawing the channels.
        var active = channels.ToList();
        var sync = new SyncRecordingService(new MultiChannelRecorder(active, GridMode(true)), paths, new PathService(Parser("Grid"), 0), grabber, null);
        var vm = new GridRecordingVM(sync, null, new Inline());
        DirectoryInfo directory = null;
        vm.DirectorySet += (s, d) => directory = d;

        vm.StartCmd.Execute(null);
        // Starting creates the year folder from the template and reports it through DirectorySet.
        Assert.Equal((true, RecordingStates.Recording, Path.Combine(folder, "2024")), (vm.IsRecording, vm.RecordingState, directory.FullName));
        await grabber.TakeFramegrabsAsync();
        active.Clear(); // the licence no longer activates them: the Stop still stops what the Start started
        vm.StopCmd.Execute(null);

        Assert.Equal((false, RecordingStates.Stopped), (vm.IsRecording, vm.RecordingState));
        Assert.DoesNotContain(channels, recorder => recorder.IsRecording);
        // Names begin with six digits of hour, minute and second, so [6..] leaves "@", the channel
        // name and the extension; each channel wrote one still and one video.
        Assert.Equal(["@Port.jpg", "@Port.mp4", "@Starboard.jpg", "@Starboard.mp4"], directory.GetFiles().Select(file => file.Name[6..]).Order());
    }

    [Fact]
    public void ASyncedRecording_RecordsNothing_WithoutAFolderOrOutsideGridMode()
    {
        var recorders = new[] { Recorder("Port") };
        var paths = new GridPathSourceService();
        // The base directory is still empty, so StartRecording reports a RecordingError instead of
        // recording.
        var sync = new SyncRecordingService(new MultiChannelRecorder(recorders, GridMode(true)), paths, new PathService(Parser("Grid"), 0), null, null);
        string error = null;
        sync.RecordingError += (s, message) => error = message;

        sync.StartRecording();
        paths.BaseDirectory = folder;
        // Now there is a folder, but grid mode is off, so this start must record nothing either.
        new SyncRecordingService(new MultiChannelRecorder(recorders, GridMode(false)), paths, new PathService(Parser("Grid"), 0), null, null).StartRecording();

        Assert.NotNull(error);
        Assert.False(recorders[0].IsRecording || sync.IsRecording);
    }

    [Fact]
    public async Task AMultiChannelFramegrab_WritesOneFilePerChannel()
    {
        var paths = new GridPathSourceService() { BaseDirectory = folder, FilenameTemplate = "${HH}${mm}${ss}_${channelname}" };
        var grabber = Framegrabber(paths);
        var saved = new List<PictureSavedEventArgs>();
        grabber.PictureSaved += (s, e) => { lock (saved) saved.Add(e); };

        await grabber.TakeFramegrabsAsync();

        // A name like hhmmss_Port.jpg loses its six digits and underscore through [7..] and ".jpg"
        // through ^4, leaving the channel name.
        Assert.Equal([(1, "Port"), (2, "Starboard")], saved.OrderBy(e => e.ChannelNumber).Select(e => (e.ChannelNumber, e.SavedFile.Name[7..^4])));
        Assert.All(saved, e => Assert.Equal(folder, e.SavedFile.DirectoryName));
        // With no directory template, both files land directly in the base folder.
        Assert.Equal(2, Directory.GetFiles(folder).Length);
    }

    private MultiChannelFramegrabberVM Framegrabber(GridPathSourceService paths)
    {
        // Both channels save through this one saver, timed by the shared Now clock.
        var saver = new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(1)), new Clock(Now));
        return new MultiChannelFramegrabberVM([(new Picture(), Parser("Port")), (new Picture(), Parser("Starboard"))], saver, paths, null, null);
    }

    /// <summary>
    /// Channel 1 of type "video", with a fixed channel name and its time taken from Now.
    /// </summary>
    private PathParsingService Parser(string channel) => new(1, "video", () => channel, new Clock(Now), null, null);

    /// <summary>
    /// A recorder with a single input that uses the same channel naming for both its parsers.
    /// </summary>
    private SoldeNiaRecorder Recorder(string channel) => new(1, [new Input()], Parser(channel), Parser(channel));

    /// <summary>Each reading one second later than the one before.</summary>
    private DateTimeOffset Now() => new DateTimeOffset(2024, 5, 6, 14, 0, 0, TimeSpan.Zero).AddSeconds(Interlocked.Increment(ref tick));

    /// <summary>The grid-mode tracker the locator makes, set through its own command as the locator sets it.</summary>
    private static MultiRayfinControlVM GridMode(bool isGridLayout)
    {
        // The tracker is built with empty collections; only its active flag matters to the
        // recorders.
        var tracker = new MultiRayfinControlVM(new Inline(), new GridPathSourceVM(new GridPathSourceService()), [], [], [], []);
        tracker.SetIsActiveCmd.Execute(isGridLayout);
        return tracker;
    }
}

using System.Reflection;
using System.Runtime.CompilerServices;
using DravaFen.API.Interfaces;
using DravaFen.Features.Edge;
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
using Stubs.Licensing;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.SubCUI.Controls;
using Xunit;
using static DravaFen.Tests.Recording.RecordingTests;
using static DravaFen.Tests.Stills.StillsTests;

namespace DravaFen.Tests.Layouts;

public sealed class LayoutsTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));
    private int tick;

    public void Dispose()
    {
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public void PriorityVideos_AreAssignedForTheChannelsThereAre_NoneActiveWithoutALicence()
    {
        PriorityVideo[] videos = [new() { ID = 2 }, new() { ID = 1 }];
        var service = new PriorityVideoService(new GlobalSettingsVM(), new SKUVM(new LicenseService(new Uri("http://127.0.0.1:9/"))), videos, new Inline());
        PriorityVideo changed = null;
        service.PriorityVideoChanged += (s, video) => changed = video;

        service.AssignPriorityVideos();
        Assert.Equal([1, 2], service.Videos.Select(video => video.ID));
        Assert.Equal((0, null, false), (service.ActiveVideosLength, service.PriorityVideo, videos[0].IsActive));
        service.SetPriorityVideoCmd.Execute(videos[0]);

        Assert.Same(videos[0], service.PriorityVideo);
        Assert.Same(videos[0], changed);
    }

    // The parts over the channels made as the locator makes them, with the licence stand-in refusing:
    // no video is active and none has priority, so Capture and the one-time input (the locator's own
    // properties, on a locator whose constructor has not run) have none to act on.
    [Fact]
    public async Task WithARefusedLicence_TheGridRecordsGrabsAndStreamsNoChannel_AndNoVideoHasPriority()
    {
        using RefusingServer server = new();
        var licence = new LicenseService(new Uri(server.Address));
        var sku = new SKUVM(licence);
        licence.ApplicationCallsServer();
        PriorityVideo[] videos = [new() { ID = 1, EdgeOutputVM = Edge() }, new() { ID = 2, EdgeOutputVM = Edge() }];
        var service = new PriorityVideoService(new GlobalSettingsVM(), sku, videos, new Inline());
        service.AssignPriorityVideos();
        IEnumerable<T> Active<T>(List<T> parts) => parts.Where((part, i) => videos[i].IsActive);
        var paths = new GridPathSourceService() { BaseDirectory = folder, FilenameTemplate = "${channelname}" };
        List<(IAsyncPictureTaker, IPathParsingService)> grabbers = [(new Picture(), Parser("Port")), (new Picture(), Parser("Starboard"))];
        List<SoldeNiaRecorder> recorders = [Recorder("Port"), Recorder("Starboard")];
        var grabber = new MultiChannelFramegrabberVM(Active(grabbers), new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(1)), new Clock(Now)), paths, null, null);

        new SyncRecordingService(new MultiChannelRecorder(Active(recorders), GridMode(true)), paths, new PathService(Parser("Grid"), 0), grabber, null).StartRecording();
        await grabber.TakeFramegrabsAsync();
        new MultiChannelEdgeOutputVM(videos.Select(v => v.EdgeOutputVM).ToList(), videos.Where(v => v.IsActive).Select(v => v.EdgeOutputVM)).Start();

        var locator = (ViewModelLocator)RuntimeHelpers.GetUninitializedObject(typeof(ViewModelLocator));
        typeof(ViewModelLocator).GetField("priorityVideoService", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(locator, service);

        Assert.Null(service.PriorityVideo);
        Assert.Null(locator.MediaCaptureService);
        Assert.Null(locator.PresentationInputVM);
        Assert.DoesNotContain(recorders, recorder => recorder.IsRecording);
        Assert.All(videos, video => Assert.Null(video.EdgeOutputVM.EdgeOutput.SelectedInput)); // an Edge start takes its input first
        Assert.Empty(Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : []);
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

        SnapItem[] reopened = [new() { Id = 1 }, new() { Id = 2 }, new() { Id = 3, X = 5 }];
        Assert.True(new GridLayout { Items = [.. reopened] }.LoadStartup(settings));

        Assert.Equal((960d, 540d, 480d, 270d), (reopened[1].X, reopened[1].Y, reopened[1].Width, reopened[1].Height));
        Assert.Equal((0d, 5d), (reopened[0].X, reopened[2].X));
        Assert.False(new GridLayout().LoadStartup(new JSONFileCRUD(Path.Combine(folder, "none"))));
    }

    [Fact]
    public async Task ASyncedRecording_StartsAndStopsEveryChannel_AndGridRecordingVMHearsOfIt()
    {
        var paths = new GridPathSourceService() { BaseDirectory = folder, DirectoryTemplate = "${yyyy}", FilenameTemplate = "${HH}${mm}${ss}@${channelname}" };
        var grabber = Framegrabber(paths);
        var sync = new SyncRecordingService(new MultiChannelRecorder([Recorder("Port"), Recorder("Starboard")], GridMode(true)), paths, new PathService(Parser("Grid"), 0), grabber, null);
        var vm = new GridRecordingVM(sync, null, new Inline());
        DirectoryInfo directory = null;
        vm.DirectorySet += (s, d) => directory = d;

        vm.StartCmd.Execute(null);
        Assert.Equal((true, RecordingStates.Recording, Path.Combine(folder, "2024")), (vm.IsRecording, vm.RecordingState, directory.FullName));
        await grabber.TakeFramegrabsAsync();
        vm.StopCmd.Execute(null);

        Assert.Equal((false, RecordingStates.Stopped), (vm.IsRecording, vm.RecordingState));
        Assert.Equal(["@Port.jpg", "@Port.mp4", "@Starboard.jpg", "@Starboard.mp4"], directory.GetFiles().Select(file => file.Name[6..]).Order());
    }

    [Fact]
    public void ASyncedRecording_RecordsNothing_WithoutAFolderOrOutsideGridMode()
    {
        var recorders = new[] { Recorder("Port") };
        var paths = new GridPathSourceService();
        var sync = new SyncRecordingService(new MultiChannelRecorder(recorders, GridMode(true)), paths, new PathService(Parser("Grid"), 0), null, null);
        string error = null;
        sync.RecordingError += (s, message) => error = message;

        sync.StartRecording();
        paths.BaseDirectory = folder;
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

        Assert.Equal([(1, "Port"), (2, "Starboard")], saved.OrderBy(e => e.ChannelNumber).Select(e => (e.ChannelNumber, e.SavedFile.Name[7..^4])));
        Assert.All(saved, e => Assert.Equal(folder, e.SavedFile.DirectoryName));
        Assert.Equal(2, Directory.GetFiles(folder).Length);
    }

    private MultiChannelFramegrabberVM Framegrabber(GridPathSourceService paths)
    {
        var saver = new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(1)), new Clock(Now));
        return new MultiChannelFramegrabberVM([(new Picture(), Parser("Port")), (new Picture(), Parser("Starboard"))], saver, paths, null, null);
    }

    private static EdgeOutputVM Edge()
    {
        ISoldeNiaStream[] streamers = [new SRTStreamer()];
        return new EdgeOutputVM(new EdgeOutputService(new EdgeServerModel(), streamers, new VideoScalingService(), new EdgeDataOutputService(() => null, new DataRelayService())), streamers, null, new Inline()) { SelectedInput = new MPLink() };
    }

    private PathParsingService Parser(string channel) => new(1, "video", () => channel, new Clock(Now), null, null);

    private SoldeNiaRecorder Recorder(string channel) => new(1, [new Input()], Parser(channel), Parser(channel));

    /// <summary>Each reading one second later than the one before.</summary>
    private DateTimeOffset Now() => new DateTimeOffset(2024, 5, 6, 14, 0, 0, TimeSpan.Zero).AddSeconds(Interlocked.Increment(ref tick));

    /// <summary>The grid-mode tracker the locator makes, set as the locator sets it when the Layout setting changes.</summary>
    private static MultiRayfinControlVM GridMode(bool isGridLayout)
    {
        var settings = new GlobalSettingsVM();
        var tracker = new MultiRayfinControlVM(new Inline(), new GridPathSourceVM(new GridPathSourceService()), [], [], [], []);
        settings.PropertyChanged += (s, e) => tracker.SetIsActiveCmd.Execute(settings.IsGridLayout);
        (isGridLayout ? settings.ToGridModeCmd : settings.ToPriorityModeCmd).Execute(null);
        return tracker;
    }
}

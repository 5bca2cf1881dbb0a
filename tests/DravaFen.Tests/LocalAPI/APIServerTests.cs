/*
 * Tests the local HTTP API routes end to end. Each test instance finds a free port, stores it in
 * DravaFenInfo.API_PORT and makes an APIServer that serves under /api/ on the loopback address,
 * matching the HttpClient's base address. Controllers resolve their services from the shared
 * SimpleIoc container, so each test registers what its routes need through Register, replacing any
 * earlier instance. The class shares an xUnit collection with other ProfileService tests, so they
 * never run in parallel over this static state. Dispose cancels the server and deletes the temp
 * folder.
 */
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using DravaFen.API;
using DravaFen.Features.Edge;
using DravaFen.Features.Inspector;
using DravaFen.Features.Profiles;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Services;
using DravaFen.Tests.Outputs;
using MPLATFORMLib;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Features.Client;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Features.Eventing.ViewModels;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Projects.Persistence;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using Stubs.Rayfin;
using Xunit;
using static DravaFen.Tests.Stills.StillsTests;

namespace DravaFen.Tests.LocalAPI;

/// <summary>
/// The API server as the locator makes it: services registered in the shared container, the port
/// from DravaFenInfo.API_PORT (a free one here), reached on 127.0.0.1.
/// </summary>
[Collection(nameof(ProfileService))]
public class APIServerTests : IDisposable
{
    private readonly APIServer server;
    private readonly HttpClient client = new();
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));

    public APIServerTests()
    {
        // Port 0 makes the operating system pick a free port, which is read back and released
        // before the server is made.
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        DravaFenInfo.API_PORT = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        client.BaseAddress = new Uri($"http://127.0.0.1:{DravaFenInfo.API_PORT}/api/");
        server = new APIServer();
    }

    public void Dispose()
    {
        // Cancelling this token stops the server.
        server.CancellationTokenSource.Cancel();
        client.Dispose();
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    private static T Register<T>(T service) where T : class
    {
        // Any instance of T left by an earlier test is removed first, so routes resolve this
        // test's instance.
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Unregister<T>();
        SimpleIoc.Default.Register(() => service);
        return service;
    }

    [Fact]
    public async Task RemoteAudioRoutes_SetTheLinksAudioDeviceAndGain()
    {
        MPLink link = Register(new MPLink());
        // The link's MLive object is read directly to see what the routes set on it.
        var live = (MLiveClass)link.GetMObject();

        (await client.GetAsync("audio/device/Line%20In/3")).EnsureSuccessStatusCode();
        // The route audio/device/{name}/{gain} sets both the device and the gain.
        live.DeviceGet("audio", out string device, out _);
        live.PropsGet("object::audio_gain", out string gain);
        Assert.Equal(("Line In", "3"), (device, gain));

        (await client.GetAsync("audio/gain/9")).EnsureSuccessStatusCode();
        live.PropsGet("object::audio_gain", out gain);
        Assert.Equal("9", gain);
        // A gain that is not a number is refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("audio/gain/loud")).StatusCode);
    }

    [Fact]
    public async Task AddingAnEventByRoute_LogsItInTheInspectorsProject()
    {
        var events = new EventsService(new Clock(() => DateTimeOffset.Now), new ProjectPlanVM(), null);
        // A new project store in the temp folder is created and loaded into the events service
        // before the inspector uses it.
        IProjectStores stores = await new ProjectStoresFactory().CreateAsync(Path.Combine(Directory.CreateDirectory(folder).FullName, "project.db"));
        await stores.EnsureCreatedAsync();
        await events.LoadAsync(stores);
        Register(new InspectorService(null, null, events, null));

        (await client.GetAsync("addevent/Anode")).EnsureSuccessStatusCode();
        (await client.GetAsync("createevent/Free%20span/Length%204%20m")).EnsureSuccessStatusCode();
        var saved = await stores.Events.GetAllAsync();
        // addevent stores an empty data string, while createevent takes the name and the data from
        // the path.
        Assert.Equal(new[] { ("Anode", ""), ("Free span", "Length 4 m") }, saved.Select(e => (e.EventName, e.Data)));
    }

    [Fact]
    public async Task Profiles_AreSavedListedAndRun()
    {
        var crud = Register(new AutoIncrementCRUD<Profile>(new JSONFileCRUD(folder)));
        var profiles = Register(new ProfileService(crud));

        // The POST answers with the new profile's id as a JSON number.
        int id = await (await client.PostAsJsonAsync("profiles", new Profile { Name = "Night" })).Content.ReadFromJsonAsync<int>();
        Assert.Equal("Night", Assert.Single(await client.GetFromJsonAsync<List<Profile>>("profiles")).Name);
        (await client.GetAsync($"profiles/{id}/run")).EnsureSuccessStatusCode();
        // Running a profile selects it and records it as LastExecutedProfile.
        Assert.Equal((id, "Night"), (profiles.LastExecutedProfile.Item1, profiles.SelectedProfile.Name));
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"profiles/{id + 1}/run")).StatusCode);
    }

    [Fact]
    public async Task AStreamDeckStill_IsTakenFromTheVideoThatHasPriorityWhenAsked()
    {
        var clock = new Clock(() => DateTimeOffset.Now);
        var pathService = new PathService(new PathParsingService(1, "still", () => "Cam", clock, null, null), 1);
        // The view model is made only to set the base directory on pathService, then dropped.
        _ = new PicturePathVM(pathService) { BaseDirectory = new DirectoryInfo(folder) };
        var saver = new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(1)), clock);
        PictureTakingVM priority = null;
        // The route calls the registered function on every request, so a priority set later takes
        // effect; while it is null the route answers 404.
        Register<Func<PictureTakingVM>>(() => priority);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("streamdeck/still")).StatusCode);
        priority = new PictureTakingVM(new Picture(), saver, pathService, null, null, null);

        (await client.GetAsync("streamdeck/still")).EnsureSuccessStatusCode();
        Assert.Single(Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories));
    }

    [Fact]
    public async Task AStillTheCameraDoesNotTake_IsAnsweredAsAnError_ByEachStillRoute()
    {
        var camera = new RayfinCameraDevice("SoldeNia Rayfin #6 v2.1", discoverable: false);
        var link = new RestHelper(new RayfinIPService { IPAddress = camera.Address });
        // The camera is disposed at once, so every request to its address fails.
        camera.Dispose();
        var pathService = new PathService(new PathParsingService(1, "still", () => "Cam", new Clock(() => DateTimeOffset.Now), null, null), 1);
        var exif = new ExifService(() => false, TimeSpan.FromSeconds(1));
        // One source sends stills and the other takes them inside the camera, which gives two
        // different error messages.
        var source = new PictureSourceSelectionService([new RayfinStillService(link), new RayfinInternalStillService(link, exif)], null);
        var vm = new PictureTakingVM(source, new PictureSavingService(exif, new Clock(() => DateTimeOffset.Now)), pathService, null, null, null);
        Register<Func<PictureTakingVM>>(() => vm);
        Register<IEnumerable<PictureTakingVM>>([vm]);

        foreach (var (route, message) in new[] { ("stills/0", "send"), ("streamdeck/still", "send"), ("stills/0/internal", "take") })
        {
            var answer = await client.GetAsync(route);
            // Every still route answers 500, with a message naming the step that failed.
            Assert.Equal((HttpStatusCode.InternalServerError, $"The camera didn't {message} the still."), (answer.StatusCode, await answer.Content.ReadAsStringAsync()));
        }
    }

    [Fact]
    public async Task RecorderSettings_AreReadAndWrittenByIndex()
    {
        var parsing = new PathParsingService(1, "video", () => "Cam", new Clock(() => DateTimeOffset.Now), null, null);
        var recorder = new SoldeNiaRecorder(1, [], parsing, parsing);
        // Registered as an array, so index 0 is this recorder and index 1 is out of range.
        Register(new[] { recorder });

        var settings = await client.GetFromJsonAsync<RecorderSettingsController.RecorderSettings>("recorders/0");
        Assert.Equal((recorder.Bitrate, recorder.Resolution), (settings.Bitrate, settings.Resolution));
        (await client.PutAsJsonAsync("recorders/0", settings with { Bitrate = 8000000, FilenameTemplate = "${HH}" })).EnsureSuccessStatusCode();
        Assert.Equal((8000000, "${HH}", settings.Resolution), (recorder.Bitrate, recorder.FilenameTemplate, recorder.Resolution));
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("recorders/1")).StatusCode);
    }

    [Fact]
    public async Task TheEdgeRoutes_ListTheSourcesWithTheirChannels_AndTheOutputs()
    {
        using var edge = new Stubs.Servers.Edge.EdgeServer();
        var model = new EdgeServerModel();
        model.SetAddress(edge.Address);
        // Declared before the output because the output's data service needs a lambda reading
        // sources, which is assigned only after the output exists.
        EdgeSourcesService sources = null;
        var output = new EdgeOutputService(model, [new SRTStreamer()], new VideoScalingService(), new EdgeDataOutputService(() => sources.GetHubConnection(), new DataRelayService()));
        sources = Register(new EdgeSourcesService(new InlineDispatcher(), (output, () => "Deck")));
        Register<IEnumerable<EdgeOutputService>>([output]);
        await sources.ConnectAsync(model.Url, false);
        await EdgeOutputTests.Until(() => sources.EdgeSources.Count == 1);

        var listed = await client.GetFromJsonAsync<JsonElement>("edge/sources");
        Assert.Equal("Deck", listed[0].GetProperty("channels")[0].GetProperty("name").GetString());
        var outputs = await client.GetFromJsonAsync<JsonElement>("edge/outputs");
        // isStreaming is null before any start.
        Assert.Equal(JsonValueKind.Null, outputs[0].GetProperty("isStreaming").ValueKind);
        var neverStarted = await client.GetAsync("edge/outputs/0/start");
        // Starting an output with no input selected answers 500 with that message.
        Assert.Equal((HttpStatusCode.InternalServerError, "Input must be selected"), (neverStarted.StatusCode, await neverStarted.Content.ReadAsStringAsync()));
        // There is only one output, so index 1 answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("edge/outputs/1/stop")).StatusCode);
        // Disconnects so the hub connection does not outlive the test.
        await sources.DisconnectAsync();
    }

    [Fact]
    public async Task AnUnknownRoute_Answers404()
    {
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("nosuchroute")).StatusCode);
        // A POST to a route that only answers GET also gets 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync("audio/gain/3", null)).StatusCode);
    }
}

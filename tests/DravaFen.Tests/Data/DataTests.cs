/*
 * Integration tests for the data inputs, the data log, the data TCP servers, SignalR data relaying
 * and the time sources, run over real UDP and TCP sockets on loopback. Each test builds a
 * DataIOCollectionVM that saves to its own temporary folder and feeds the shared selection, adds
 * SubCUDPListener inputs bound to ports the system picks, and sends lines to them through the Send
 * helper. Asynchronous results are awaited with EdgeOutputTests.Until polling. Several objects are
 * shared singletons or static defaults, so a test stops the servers it starts.
 */
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using DravaFen.Features.Data;
using DravaFen.Features.Channels;
using DravaFen.Features.Clients;
using DravaFen.Features.Hub;
using DravaFen.Features.Nexus;
using DravaFen.Features.Reconnection;
using DravaFen.Tests.Outputs;
using DravaFen.ViewModels;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Core.Models;
using SoldeNia.Nexus;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using Stubs.Servers.ClientHub;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.Utilities;
using SymeBex.Overlay.ViewModels.Overlays;
using Xunit;

namespace DravaFen.Tests.Data;

/// <summary>
/// The data inputs and outputs, the data log, the data TCP server, SignalR data and the time
/// sources, created as the locator creates them, over UDP and TCP on 127.0.0.1.
/// </summary>
public sealed class DataTests : IDisposable
{
    /// <summary>
    /// Both the streaming side and the receiving input use this address, which is how data gets
    /// matched to the client playing it.
    /// </summary>
    private const string Stream = "srt://127.0.0.1:9000?streamid=dive12";
    /// <summary>
    /// A new folder for each test instance, removed in Dispose.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly DataSelectionVM selection = new();
    private readonly DataIOCollectionVM inputs;

    /// <summary>
    /// Inputs added to this collection are saved to the folder, and the data they receive lands in
    /// the field selection.
    /// </summary>
    public DataTests() => inputs = new DataIOCollectionVM(new JSONFileCRUD(folder), selection, new DataSelectionVM());

    [Fact]
    public async Task AUdpDataLineReachesTheDataSelectionAndTheDataLogInTheChosenFolder_StampedByTheClockWithGpsTimeOff()
    {
        // Port 0 lets the system pick a free port. ListeningPort gives the one that was actually
        // bound.
        using var udp = new SubCUDPListener(0);
        inputs.Add(udp);
        var gps = new DataTimeSource();
        // Selecting the listener makes it the GPS time input, so its ZDA lines set gps.
        new DataTimeSourceVM(gps, inputs).SelectionChanged(new[] { udp }, Array.Empty<object>());
        // gps comes first in the composite, so the log is stamped by GPS time once gps is valid,
        // and the other sources come after it.
        var logging = new DataLoggingService(selection, new CompositeTimeSource(gps, new NexusTimeSource(), new DelayTimeSource()));
        var logger = new DataLogger(logging) { PrefixName = "Dive7" };
        var vm = new DataLoggingVM(logger, new JSONFileCRUD(folder));
        logging.UpdateOverlayLogVM.FilteredLogsCollection.CollectionChanged += (s, e) => logger.UpdateLogList();
        Assert.True(vm.SelectDirectoryCmd.CanExecute(null));
        // The folder picker's choice, as SelectDirectoryCmd sets it once the picker is closed.
        string chosen = Path.Combine(folder, "chosen");
        // The template uses forward slashes. The chosen folder does not exist yet; the assertion
        // below waits for the logger to create it.
        vm.DirectoryTemplate = Path.Combine(chosen, "datalog.yml").Replace(@"\", "/");

        bool received = false;
        inputs.DataReceived += (s, line) => received = line.StartsWith("Depth");
        // The time line goes first, and the wait for gps.IsValid makes it land before the data
        // line.
        await Send(udp, "$GPZDA,2031-05-06T07:08:27Z");
        await EdgeOutputTests.Until(() => gps.IsValid);
        await Send(udp, "Depth=35.2,Heading=270");
        // The line is read on the listener's thread; it is told on once the data selections hold it.
        await EdgeOutputTests.Until(() => received);
        Assert.Equal("35.2", selection.DataSelections.First(d => d.Name == "Depth").Field.Value);
        selection.CurrentDataSelection = selection.DataSelections.First(d => d.Name == "Heading");
        // A 20 ms timer makes the log write ticks come quickly.
        logging.StartTimer(20);

        // The log is written anew at each tick, so it is read once as it holds the score.
        string text = null;
        // The list pattern requires exactly one Dive7_ file. The text is captured inside the
        // predicate, so the assertions check the same content that passed.
        await EdgeOutputTests.Until(() => Directory.Exists(chosen) && Directory.GetFiles(chosen, "Dive7_*.yml") is [var log] && (text = File.ReadAllText(log)).Contains("SleuthScore: '270'"));
        logger.CancelToken();
        Assert.Contains(@"""Depth"":""35.2""", text);
        // The date is formatted from the local clock as month/day/year.
        Assert.Contains($"DateString: '{DateTime.Now:MM/dd/yyyy}'", text);
    }

    [Fact]
    public void AnInputAddedInTheWizardIsMadeAgainAtTheNextStart_UntilItIsRemoved_AndABadNameOrPortIsRefused()
    {
        // A name containing a slash is refused.
        var wizard = new DataWizardService(new JSONFileCRUD(folder), inputs) { Name = "GPS/1", Protocol = DataWizardService.UDP };
        Assert.False(wizard.AddInputCmd.CanExecute(null));
        wizard.Name = "GPS";
        // 70000 is above the highest TCP/UDP port, 65535.
        wizard.Port = 70000;
        Assert.False(wizard.AddInputCmd.CanExecute(null));
        // The port is held by another listener, so the add fails. The assertions below show
        // nothing was added or saved.
        using (var taken = new SubCUDPListener(0))
        {
            wizard.Port = taken.ListeningPort;
            wizard.AddInputCmd.Execute(null);
        }
        Assert.Empty(inputs);
        Assert.Empty(new DataIOCollectionVM(new JSONFileCRUD(folder), new DataSelectionVM(), new DataSelectionVM()));

        // Port 0 succeeds, and the port the system bound is saved with the input.
        wizard.Port = 0;
        wizard.AddInputCmd.Execute(null);
        var port = ((SubCUDPListener)inputs.Single()).ListeningPort;
        ((SubCUDPListener)inputs.Single()).Dispose();

        var again = new DataIOCollectionVM(new JSONFileCRUD(folder), new DataSelectionVM(), new DataSelectionVM());
        Assert.Equal(port, Assert.IsType<SubCUDPListener>(again.Single()).ListeningPort);
        // RemoveCmd also deletes the saved copy, so the next start makes no input.
        new DataWizardService(new JSONFileCRUD(folder), again).RemoveCmd.Execute(again.Single());
        Assert.Empty(new DataIOCollectionVM(new JSONFileCRUD(folder), new DataSelectionVM(), new DataSelectionVM()));
    }

    [Fact]
    public async Task TheLiveFeedsDataServerReadsTheFieldsOfALine_AndTheDataTcpServerAnswersWithTheTaggedData()
    {
        // Port 0 lets the data TCP server bind any free port. ListeningPort reports it.
        var vm = new DataLoggingVM(new DataLogger(new DataLoggingService(selection, new DelayTimeSource())), new JSONFileCRUD(folder)) { TCPServerPort = 0 };
        var feed = LiveFeedManager.Instance;
        // LiveFeedManager.Instance is shared, so the port is set here, and the server is stopped
        // at the end.
        feed.DataServerPort = 0;
        // The locator hands the fields on to the tagged data in its constructor (WPF): followed through the code.
        string[] fields = null;
        // The line is split into five values. The last one keeps the rest of the line, commas
        // included.
        feed.OnDataChanged += (date, time, telemlat, telemlon, livedata) => fields = [date, time, telemlat, telemlon, livedata];
        feed.LaunchDataServer();
        vm.LaunchTCPServer();

        using var feeder = new TcpClient();
        await feeder.ConnectAsync("127.0.0.1", feed.DataServer.Port);
        await new StreamWriter(feeder.GetStream()) { AutoFlush = true }.WriteLineAsync("12/14/2026,11:50:00,57.1,11.9,Depth=35,Heading=270");
        await EdgeOutputTests.Until(() => fields is not null);
        Assert.Equal(["12/14/2026", "11:50:00", "57.1", "11.9", "Depth=35,Heading=270"], fields);
        using var client = new TcpClient();
        await client.ConnectAsync("127.0.0.1", vm.ListeningPort);
        await new StreamWriter(client.GetStream()) { AutoFlush = true }.WriteLineAsync("data?");
        // The server answers a query with one line of JSON. TelemLat stays null because nothing
        // here passes the feed's fields on to the tagged data.
        Assert.Contains(@"""TelemLat"":null", await new StreamReader(client.GetStream()).ReadLineAsync());
        feed.DataServer.StopServer();
    }

    [Fact]
    public async Task AStreamSendsTheUdpDataToAClientPlayingIt_WhoseDataInputsRelayItOnce_AndAPeerThatConnectsLaterLearnsTheEarlierOne_EvenUnderAKnownName()
    {
        // An in-process hub on its own address. Both clients connect to it.
        using var hub = new ClientHubServer("ClientHubConnection");
        var sending = new ClientHubConnectionService();
        var receiving = new ClientHubConnectionService();
        // The sending client joins and announces before the receiving one connects, so it is the
        // earlier peer.
        await sending.CreateMainHubConnection(hub.Address, null);
        var earlier = new PeerService(sending.MainHubConnection.HubConnection);
        await earlier.AnnounceAsync("Deck", ["Channel 1", "ROV"]);
        await receiving.CreateMainHubConnection(hub.Address, null);
        var presentations = new PresentationSourcesService(new List<ServerId>(), new StreamClientInfo());

        // The link is started on the stream's address without its query.
        var link = new MPLink();
        await link.StartAsync("srt://127.0.0.1:9000");
        var relay = new DataRelayService(inputs);
        var relayed = new List<string>();
        relay.DataReceived += (s, line) => relayed.Add(line);
        var stream = new SoldeNiaMultiStreamingVM(new IPreviewInput[] { link }, new ISoldeNiaStream[] { new SRTStreamer() }, presentations.Servers, new ChannelNameVM(1, "Channel 1"),
            new VideoScalingService(), relay, new DelayTimeSource(), null, null, presentations) { Address = Stream };
        using var udp = new SubCUDPListener(0);
        // The UDP listener's lines are sent over the hub on behalf of this stream.
        _ = new SignalRSendingService(sending.MainHubConnection.HubConnection, stream, udp);
        // The data is embedded every 20 ms while streaming.
        stream.DataEmbedFrequency = 20;
        // The receiver plays the stream's address; another client plays nothing.
        var playing = new InputReconnectionService(presentations, new()).Input;
        playing.Address = Stream;
        // This receiver is bound to the input playing Stream. Its lines go through the relay into
        // inputs, and from there to the shared selection.
        _ = new PresentationDataInputService(inputs, new SignalRDataReceivingService(receiving.MainHubConnection.HubConnection, relay, new InlineDispatcher(), playing));
        string toNobody = null;
        // A second receiver bound to an input with no address. toNobody must stay null, because no
        // one there plays the stream.
        new SignalRDataReceivingService(receiving.MainHubConnection.HubConnection, new DataRelayService(), new InlineDispatcher(), new InputReconnectionService(presentations, new()).Input)
            .DataReceived += (s, line) => toNobody = line;

        stream.StartCmd.Execute(null);
        await EdgeOutputTests.Until(() => stream.IsStreaming == true);
        await Send(udp, "Depth=12.5");

        await EdgeOutputTests.Until(() => selection.DataSelections.FirstOrDefault()?.Field.Value == "12.5");
        Assert.Null(toNobody);
        var later = new PeerService(receiving.MainHubConnection.HubConnection);
        await later.AnnounceAsync("Pilot", ["Channel 1"]);
        // Each side must learn the other. channels[1] is the earlier peer's second channel, "ROV".
        await EdgeOutputTests.Until(() => later.Peers.TryGetValue("Deck", out var channels) && channels[1] == "ROV" && earlier.Peers.TryGetValue("Pilot", out _));
        // A new service announcing the name "Pilot" again still receives the earlier peer.
        var restarted = new PeerService(receiving.MainHubConnection.HubConnection);
        await restarted.AnnounceAsync("Pilot", ["Channel 1"]);
        await EdgeOutputTests.Until(() => restarted.Peers.TryGetValue("Deck", out _));
        // The hub's calls on a connection are handled in turn, so the line's relaying has ended.
        Assert.Equal(["Depth=12.5"], relayed);
    }

    [Fact]
    public async Task TheTimeFallsBackToTheClock_UntilTheSelectedNexusListenerSendsItsTime()
    {
        // The locator's time sources, on a locator whose constructor (WPF) has not run; a Nexus listener is picked as the user picks one.
        var locator = (ViewModelLocator)RuntimeHelpers.GetUninitializedObject(typeof(ViewModelLocator));
        // This reads a private instance field of the locator by name. The ! assumes the field
        // exists.
        FieldInfo Field(string name) => typeof(ViewModelLocator).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!;
        // Only the fields the fallback reads are filled in, because the constructor never ran.
        Field("settings").SetValue(locator, new SettingsService());
        Field("dataIOCollectionVM").SetValue(locator, inputs);
        Field("dispatcher").SetValue(locator, new InlineDispatcher());
        // The private fallback sets the locator's timeSource field, which is read next.
        typeof(ViewModelLocator).GetMethod("FallBackToDelayTimeSource", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(locator, null);
        var time = (ITimeSourceService)Field("timeSource").GetValue(locator)!;
        // With no Nexus listener selected, the time is within 5 s of the local clock.
        Assert.InRange(time.Now(), DateTimeOffset.Now.AddSeconds(-5), DateTimeOffset.Now.AddSeconds(5));

        // Assigning the listener to Selected makes it the time source. The using stops it at the
        // end of the test.
        using var server = locator.NexusTimeSourceSelectionService.Selected = new NexusTimeSource { Port = 0 }.NexusServerListener("");
        using var client = new TcpClient();
        await client.ConnectAsync("127.0.0.1", server.Port);
        await new StreamWriter(client.GetStream()) { AutoFlush = true }.WriteLineAsync("ZDA,2031-05-06T07:08:09Z,survey");

        await EdgeOutputTests.Until(() => time.Now().Year == 2031);
        // The UTC time matches the ZDA line to within 5 s.
        Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), time.Now().UtcDateTime, TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task TheDataMatchTakesTheFieldOfTheLinesWithItsHeader_AfterALineItFailedOn_AndItsInputIsRestored()
    {
        using var udp = new SubCUDPListener(0);
        inputs.Add(udp);
        // "(" is not a valid regex, so the first line yields no match but still becomes
        // LatestData.
        var match = new DataMatchVM(inputs) { HeaderToMatch = "$SDDPT", ExpressionToMatch = "(", MatchType = MatchTypes.Regex, Format = "{0} m" };
        match.SelectionChanged(new[] { udp });

        await Send(udp, "$SDDPT,34.0,0.5");
        await EdgeOutputTests.Until(() => match.LatestData == "$SDDPT,34.0,0.5");
        match.MatchType = MatchTypes.Field;
        // Field "1" takes the comma-separated field after the header. For "$SDDPT,35.2,0.5" that
        // is "35.2", and Format turns it into "35.2 m". The $GPGGA line sent before it does not
        // carry the header.
        match.ExpressionToMatch = "1";
        await Send(udp, "$GPGGA,1,2");
        await Send(udp, "$SDDPT,35.2,0.5");
        await EdgeOutputTests.Until(() => match.LatestMatch == "35.2 m");
        match.MatchType = MatchTypes.Regex;
        // The group captures the last number of the line, so "$SDDPT,36.0,0.75" gives "0.75 m".
        match.ExpressionToMatch = @",([\d.]+)$";
        await Send(udp, "$SDDPT,36.0,0.75");
        await EdgeOutputTests.Until(() => match.LatestMatch == "0.75 m");

        // Its saved copy (not serialized here: its selection command's type is WPF's) is applied at the next start, before its input joins.
        var again = new DataIOCollectionVM(new JSONFileCRUD(folder), new DataSelectionVM(), new DataSelectionVM());
        var restored = new DataMatchVM(again);
        // The settings are applied while the collection is still empty. The selection is resolved
        // once udp joins on the next line.
        await ((ISetting)restored).ApplySettingsAsync(match);
        again.Add(udp);
        Assert.Same(udp, restored.Selected);
        Assert.Equal("$SDDPT", restored.HeaderToMatch);
    }

    [Fact]
    public async Task ADeselectionKeepsTheTimeInput_WhoseTimeIsReadAsGpsTime()
    {
        using var gps = new SubCUDPListener(0);
        inputs.Add(new SubCUDPListener(0));
        inputs.Add(gps);
        // FromGPS makes the received time be read as GPS time.
        var vm = new DataTimeSourceVM(new DataTimeSource(), inputs) { Zone = DataTimeSourceVM.TargetZone.FromGPS };

        vm.SelectionChanged(new[] { gps }, Array.Empty<object>());
        // Deselecting the only time input keeps it selected, as the assertion below shows.
        vm.SelectionChanged(Array.Empty<object>(), new[] { gps });
        // PrepareToSave stores the selected input under its name, SelectedCommunicatorName.
        vm.PrepareToSave();

        Assert.Same(gps, vm.Selected);
        Assert.Equal(gps.ToString(), vm.SelectedCommunicatorName);
        await Send(gps, "$GPZDA,2031-05-06T07:08:27Z");
        // The expected time is 18 s before the one sent (27 s down to 9 s), the shift the FromGPS
        // zone applies.
        await EdgeOutputTests.Until(() => vm.LatestData == new DateTime(2031, 5, 6, 7, 8, 9));
    }

    /// <summary>
    /// Each line goes in its own UTF-8 datagram from a new client to the listener's loopback port.
    /// </summary>
    private static async Task Send(SubCUDPListener to, string line)
    {
        using var client = new UdpClient();
        await client.SendAsync(Encoding.UTF8.GetBytes(line), "127.0.0.1", to.ListeningPort);
    }

    public void Dispose() => Directory.Delete(folder, true);
}

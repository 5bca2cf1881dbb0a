using System.Net.Sockets;
using System.Text;
using DravaFen.Features.Data;
using DravaFen.Features.Channels;
using DravaFen.Features.Clients;
using DravaFen.Features.Hub;
using DravaFen.Features.Nexus;
using DravaFen.Tests.Outputs;
using DravaFen.ViewModels;
using SoldeNia.Core.Models;
using SoldeNia.Nexus;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using Stubs.Servers.ClientHub;
using SymeBex.Overlay.ViewModels.Overlays;
using Xunit;

namespace DravaFen.Tests.Data;

/// <summary>
/// The data inputs and outputs, the data log, the data TCP server, SignalR data and the time
/// sources, created as the locator creates them, over UDP and TCP on 127.0.0.1.
/// </summary>
public sealed class DataTests : IDisposable
{
    private const string Stream = "srt://127.0.0.1:9000?streamid=dive12";
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly DataSelectionVM selection = new();
    private readonly DataIOCollectionVM inputs;

    public DataTests() => inputs = new DataIOCollectionVM(new JSONFileCRUD(folder), selection, new DataSelectionVM());

    [Fact]
    public async Task AUdpDataLineReachesTheDataSelectionAndTheDataLogFile()
    {
        using var udp = new SubCUDPListener(0);
        inputs.Add(udp);
        var logging = new DataLoggingService(selection, new DelayTimeSource());
        var logger = new DataLogger(logging) { WritePath = folder, PrefixName = "Dive7" };
        logging.UpdateOverlayLogVM.FilteredLogsCollection.CollectionChanged += (s, e) => logger.UpdateLogList();

        bool received = false;
        inputs.DataReceived += (s, line) => received = true;

        await Send(udp, "Depth=35.2,Heading=270");
        // The line is read on the listener's thread; it is told on once the data selections hold it.
        await EdgeOutputTests.Until(() => received);
        Assert.Equal("35.2", selection.DataSelections.First(d => d.Name == "Depth").Field.Value);
        selection.CurrentDataSelection = selection.DataSelections.First(d => d.Name == "Heading");
        logging.StartTimer(20);

        // The log is written anew at each tick, so it is read once as it holds the score.
        string text = null;
        await EdgeOutputTests.Until(() => Directory.GetFiles(folder, "Dive7_*.yml") is [var log] && (text = File.ReadAllText(log)).Contains("SleuthScore: '270'"));
        logger.CancelToken();
        Assert.Contains(@"""Depth"":""35.2""", text);
    }

    [Fact]
    public void AnInputAddedInTheWizardIsMadeAgainAtTheNextStart_UntilItIsRemoved()
    {
        var wizard = new DataWizardService(new JSONFileCRUD(folder), inputs) { Name = "GPS", Protocol = DataWizardService.UDP };
        wizard.AddInputCmd.Execute(null);
        var port = ((SubCUDPListener)inputs.Single()).ListeningPort;
        ((SubCUDPListener)inputs.Single()).Dispose();

        var again = new DataIOCollectionVM(new JSONFileCRUD(folder), new DataSelectionVM(), new DataSelectionVM());
        Assert.Equal(port, Assert.IsType<SubCUDPListener>(again.Single()).ListeningPort);
        new DataWizardService(new JSONFileCRUD(folder), again).RemoveCmd.Execute(again.Single());
        Assert.Empty(new DataIOCollectionVM(new JSONFileCRUD(folder), new DataSelectionVM(), new DataSelectionVM()));
    }

    [Fact]
    public async Task TheDataTcpServerAnswersAClientWithTheTaggedData_AndTheLogFolderCanBeChosen()
    {
        var vm = new DataLoggingVM(new DataLogger(new DataLoggingService(selection, new DelayTimeSource())), new JSONFileCRUD(folder)) { TCPServerPort = 0 };
        vm.TaggedData.TelemLat = "57.1";
        vm.LaunchTCPServer();

        using var client = new TcpClient();
        await client.ConnectAsync("127.0.0.1", vm.ListeningPort);
        var stream = client.GetStream();
        await new StreamWriter(stream) { AutoFlush = true }.WriteLineAsync("data?");
        Assert.Contains(@"""TelemLat"":""57.1""", await new StreamReader(stream).ReadLineAsync());
        Assert.True(vm.SelectDirectoryCmd.CanExecute(null));
    }

    [Fact]
    public async Task AValueSentOverTheClientHubArrivesAtTheDataInputsOfAnotherClient_AndPeersLearnEachOthersChannels()
    {
        using var hub = new ClientHubServer("ClientHubConnection");
        var sending = new ClientHubConnectionService();
        var receiving = new ClientHubConnectionService();
        await sending.CreateMainHubConnection(hub.Address, null);
        await receiving.CreateMainHubConnection(hub.Address, null);
        var presentations = new PresentationSourcesService(new List<ServerId>(), new StreamClientInfo());
        var output = new PresentationDataInput(sending.MainHubConnection.HubConnection, new DataIOCollectionVM(new JSONFileCRUD(folder), new(), new()), new PresentationInputVM(presentations) { Address = Stream });
        _ = new PresentationDataInputService(inputs, new SignalRDataReceivingService(receiving.MainHubConnection.HubConnection, new DataRelayService(), new InlineDispatcher(), new PresentationInputVM(presentations) { Address = Stream }));
        var peers = new PeerService(receiving.MainHubConnection.HubConnection);
        string otherStream = null;
        new PresentationDataInput(receiving.MainHubConnection.HubConnection, new DataIOCollectionVM(new JSONFileCRUD(folder), new(), new()), new PresentationInputVM(presentations) { Address = "srt://127.0.0.1:9000?streamid=other" })
            .DataReceived += (s, line) => otherStream = line;

        await output.SendAsync(new CommunicationData("Depth=12.5"));

        Assert.True(receiving.IsConnected);
        await EdgeOutputTests.Until(() => selection.DataSelections.FirstOrDefault()?.Field.Value == "12.5");
        Assert.Null(otherStream);
        await new PeerService(sending.MainHubConnection.HubConnection).AnnounceAsync("Deck", ["Channel 1", "ROV"]);
        await EdgeOutputTests.Until(() => peers.Peers.TryGetValue("Deck", out var channels) && channels[1] == "ROV");
    }

    [Fact]
    public async Task TheTimeFallsBackToTheDelayedClock_UntilTheSelectedNexusServerSendsItsTime()
    {
        var time = new CompositeTimeSource(new DataTimeSource(), new NexusTimeSource(), new DelayTimeSource { Delay = TimeSpan.FromHours(1) });
        Assert.InRange(time.Now(), DateTimeOffset.Now.AddMinutes(-61), DateTimeOffset.Now.AddMinutes(-59));

        using var server = new NexusTimeSource { Port = 0 }.NexusServerListener("127.0.0.1");
        new NexusTimeSourceSelectionService(new InlineDispatcher(), [server], time).Selected = server;
        using var client = new TcpClient();
        await client.ConnectAsync("127.0.0.1", server.Port);
        await new StreamWriter(client.GetStream()) { AutoFlush = true }.WriteLineAsync("ZDA,2031-05-06T07:08:09Z,survey");

        await EdgeOutputTests.Until(() => time.NexusTimeSource.IsValid);
        Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), time.Now().UtcDateTime, TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task TheDataMatchTakesTheFieldOfTheLinesWithItsHeader_Formatted()
    {
        using var udp = new SubCUDPListener(0);
        inputs.Add(udp);
        var match = new DataMatchVM(inputs) { HeaderToMatch = "$SDDPT", ExpressionToMatch = "1", MatchType = MatchTypes.Field, Format = "{0} m" };
        match.SelectionChanged(new[] { udp });

        await Send(udp, "$GPGGA,1,2");
        await Send(udp, "$SDDPT,35.2,0.5");

        await EdgeOutputTests.Until(() => match.LatestMatch == "35.2 m");
        match.MatchType = MatchTypes.Regex;
        match.ExpressionToMatch = @",([\d.]+)$";
        await Send(udp, "$SDDPT,36.0,0.75");
        await EdgeOutputTests.Until(() => match.LatestMatch == "0.75 m");
    }

    [Fact]
    public async Task ADeselectionKeepsTheTimeInput_WhoseTimeIsReadAsGpsTime()
    {
        using var gps = new SubCUDPListener(0);
        inputs.Add(new SubCUDPListener(0));
        inputs.Add(gps);
        var vm = new DataTimeSourceVM(new DataTimeSource(), inputs) { Zone = DataTimeSourceVM.TargetZone.FromGPS };

        vm.SelectionChanged(new[] { gps }, Array.Empty<object>());
        vm.SelectionChanged(Array.Empty<object>(), new[] { gps });
        vm.PrepareToSave();

        Assert.Same(gps, vm.Selected);
        Assert.Equal(gps.ToString(), vm.SelectedCommunicatorName);
        await Send(gps, "$GPZDA,2031-05-06T07:08:27Z");
        await EdgeOutputTests.Until(() => vm.LatestData == new DateTime(2031, 5, 6, 7, 8, 9));
    }

    private static async Task Send(SubCUDPListener to, string line)
    {
        using var client = new UdpClient();
        await client.SendAsync(Encoding.UTF8.GetBytes(line), "127.0.0.1", to.ListeningPort);
    }

    public void Dispose() => Directory.Delete(folder, true);
}

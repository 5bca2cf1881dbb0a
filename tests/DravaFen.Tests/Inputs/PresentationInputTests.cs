/*
 * Tests how presentations listed by management servers become playable inputs. A
 * PresentationSourcesService takes a list of servers and a client description.
 * LoadAndRegisterSourcesInBackground fills an observable collection from each server's
 * "presentations" listing and registers the client with every server. InputReconnectionService
 * makes one PresentationInputVM over that shared collection, and AccessCodeService collects the
 * chosen presentations that need a code. The collection is handed to the loader before the inputs
 * and the code service are built on it, and a code is asked for only once a presentation is
 * selected.
 */
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Text;
using DravaFen.Features.Clients;
using DravaFen.Features.Reconnection;
using DravaFen.Services;
using DravaFen.Tests.Outputs;
using DravaFen.ViewModels;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Models;
using Stubs.Management;
using Xunit;

namespace DravaFen.Tests.Inputs;

public class PresentationInputTests
{
    /// <summary>
    /// Shared service with no servers, for tests that start inputs directly and need no listing.
    /// </summary>
    private readonly PresentationSourcesService service = new(new List<ServerId>(), new StreamClientInfo { ClientName = "topside" });

    /// <summary>
    /// A presentation as a server lists it, with one channel.
    /// </summary>
    internal static PresentationSources Offered(string name, string accessCode, string address) => new()
    {
        Presentation = new Presentation { Id = name.Length, Name = name, AccessCodeHash = accessCode is null ? null : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(accessCode))) },
        Channels = { new Channel { Name = "Main", Address = address } }
    };

    [Fact]
    public async Task ThePresentationsTheServersOfferAreListed_AndThisClientIsRegisteredWithThem()
    {
        using var control = new ManagementServer();
        using var replay = new ManagementServer();
        control.Put("presentations", """[{"presentation":{"id":14,"name":"Dive 14"},"channels":[{"name":"Main","address":"srt://127.0.0.1:9004"}]}]""");
        // A server with no address adds nothing and does not stop the load. Only Control lists a
        // presentation; Replay lists none but must still receive the registration.
        var servers = new List<ServerId> { new("Edge", null), new("Control", control.Address), new("Replay", replay.Address) };
        var sources = new ObservableCollection<PresentationSources>();

        await new PresentationSourcesService(servers, new StreamClientInfo { ClientName = "topside" }).LoadAndRegisterSourcesInBackground(sources);

        var source = Assert.Single(sources);
        // Each source keeps the server it came from, alongside the presentation and its channels.
        Assert.Equal(("Control", "Dive 14", "srt://127.0.0.1:9004"), (source.Server.Name, source.Presentation.Name, source.Channels.Single().Address));
        using var http = new HttpClient();
        // The registration is looked up under clients/ plus the client name given to the service,
        // so that name is the key.
        Assert.Contains("topside", await http.GetStringAsync(replay.Address + "clients/topside"));
    }

    [Fact]
    public async Task APresentationChosenAfterTheStartAsksForItsCode_ToldApartFromTheSameIdOnAnotherServer_AndARightCodeStartsItsInput()
    {
        using var control = new ManagementServer();
        using var replay = new ManagementServer();
        // Both servers list the same id 12, so a source can only be told apart by its server.
        static string Listed(string name, string code, string address) =>
            $$"""[{"presentation":{"id":12,"name":"{{name}}","accessCodeHash":"{{Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(code)))}}"},"channels":[{"name":"Main","address":"{{address}}"}]}]""";
        control.Put("presentations", Listed("Dive 12", "4711", "srt://127.0.0.1:9000"));
        replay.Put("presentations", Listed("Survey 12", "0815", "srt://127.0.0.1:9005"));
        // As the locator starts: the servers' list loads into the collection it registers, then
        // each channel's input is made on it, then the access codes.
        var presentations = new PresentationSourcesService(new List<ServerId> { new("Edge", null), new("Control", control.Address), new("Replay", replay.Address) }, new StreamClientInfo { ClientName = "topside" });
        var sources = new ObservableCollection<PresentationSources>();
        Task loading = presentations.LoadAndRegisterSourcesInBackground(sources);
        // Both inputs are built before loading finishes, so they see sources that arrive in the
        // shared collection afterwards.
        PresentationInputVM[] inputs = [new InputReconnectionService(presentations, sources).Input, new InputReconnectionService(presentations, sources).Input];
        var codes = new AccessCodeService(inputs, new InlineDispatcher());
        await loading;
        // Nothing is chosen yet, so no code is asked for even though both presentations carry a
        // hash.
        Assert.False(codes.IsDialogOpen);

        // Each channel chooses from its list, as the Inputs panel does.
        inputs[0].SelectedPresentation = inputs[0].PresentationSources.Single(p => p.Server.Name == "Control");
        inputs[1].SelectedPresentation = inputs[1].PresentationSources.Single(p => p.Server.Name == "Replay");
        // Choosing coded presentations opens the dialog, which lists them in the order they were
        // chosen.
        Assert.True(codes.IsDialogOpen);
        Assert.Equal(new[] { "Dive 12", "Survey 12" }, codes.Presentations.Select(e => e.Presentation.Name));

        // Both entries get the first presentation's code, which matches Dive 12's hash but not
        // Survey 12's.
        codes.Presentations[0].AccessCode = "4711";
        codes.Presentations[1].AccessCode = "4711";
        codes.StartInputsCmd.Execute(null);

        await EdgeOutputTests.Until(() => inputs[0].IsStarted == true);
        Assert.Equal("srt://127.0.0.1:9000", ((Channel)inputs[0].Input).GetAddress());
        // Only the entry whose code matches starts its input; the other input stays empty.
        Assert.Null(inputs[1].Input);
        // The started entry leaves the dialog's list, while the refused one stays for another try.
        Assert.Equal("Survey 12", Assert.Single(codes.Presentations).Presentation.Name);
    }

    [Fact]
    public async Task AOneTimeLinkPlaysWithoutAnAccessCode()
    {
        // A one-time address is played as given, with no presentation to select and no code to
        // check.
        var input = new PresentationInputVM(service, new()) { Address = "srt://127.0.0.1:9001?streamid=once" };

        input.StartOneTimeCmd.Execute(null);

        await EdgeOutputTests.Until(() => input.IsStarted == true);
        Assert.Equal("srt://127.0.0.1:9001?streamid=once", ((Channel)input.Input).GetAddress());
    }

    [Fact]
    public async Task ADroppedInputIsPlayedAgainOnItsOwnChannel_AndTheDropoutIsCounted()
    {
        // The service already holds one channel, and the input's own channel is later expected at
        // index 1.
        service.Register(new Channel { Address = "srt://127.0.0.1:9002" });
        var reconnection = new InputReconnectionService(service, new());
        var input = reconnection.Input;
        // IgnoreAccessCode lets StartCmd play a coded presentation without opening the code
        // dialog.
        input.IgnoreAccessCode = true;
        input.SelectedPresentation = Offered("Dive 13", "4711", "srt://127.0.0.1:9003");
        var connections = 0;
        input.Connected += (s, e) => connections++;
        input.StartCmd.Execute(null);
        await EdgeOutputTests.Until(() => connections == 1);
        var channel = (Channel)input.Input;
        // The counter is attached after the first connection, so only the later drop is counted.
        var dropouts = new DropoutCounter(channel);

        // The stand-in's source closing is the stream dropping.
        channel.ObjectClose();

        // The dropout is counted as soon as the channel closes, before any reconnection.
        Assert.Equal(1, dropouts.Dropouts);
        // The reconnection timer ticks after five seconds, on the thread pool the other tests share.
        for (var i = 0; i < 120 && connections == 1; i++) await Task.Delay(250);
        // The reconnection reuses the same Channel object, keeping the presentation's address and
        // its index.
        Assert.Equal(2, connections);
        Assert.Equal("srt://127.0.0.1:9003", channel.GetAddress());
        Assert.Equal(1, channel.Index);
    }
}

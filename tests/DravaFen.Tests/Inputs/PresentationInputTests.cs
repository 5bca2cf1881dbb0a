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
using Xunit;

namespace DravaFen.Tests.Inputs;

public class PresentationInputTests
{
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
    public async Task TheInputsOfAPresentationStartWithItsAccessCode_AndRefuseAWrongOne()
    {
        var input = new PresentationInputVM(service) { SelectedPresentation = Offered("Dive 12", "4711", "srt://127.0.0.1:9000") };
        var codes = new AccessCodeService(new[] { input }, new InlineDispatcher());
        Assert.True(codes.IsDialogOpen);
        var entry = Assert.Single(codes.Presentations);

        entry.AccessCode = "1234";
        codes.StartInputsCmd.Execute(null);
        Assert.False(input.IsSended);
        Assert.Null(input.Input);

        entry.AccessCode = "4711";
        codes.StartInputsCmd.Execute(null);
        Assert.False(codes.IsDialogOpen);
        await EdgeOutputTests.Until(() => input.IsStarted == true);
        Assert.Equal("srt://127.0.0.1:9000", ((Channel)input.Input).GetAddress());
    }

    [Fact]
    public async Task AOneTimeLinkPlaysWithoutAnAccessCode()
    {
        var input = new PresentationInputVM(service) { Address = "srt://127.0.0.1:9001?streamid=once" };

        input.StartOneTimeCmd.Execute(null);

        await EdgeOutputTests.Until(() => input.IsStarted == true);
        Assert.Equal("srt://127.0.0.1:9001?streamid=once", ((Channel)input.Input).GetAddress());
    }

    [Fact]
    public async Task ADroppedInputIsPlayedAgainOnItsOwnChannel_AndTheDropoutIsCounted()
    {
        service.Register(new Channel { Address = "srt://127.0.0.1:9002" });
        var reconnection = new InputReconnectionService(service);
        var input = reconnection.Input;
        input.IgnoreAccessCode = true;
        input.SelectedPresentation = Offered("Dive 13", "4711", "srt://127.0.0.1:9003");
        input.StartCmd.Execute(null);
        await EdgeOutputTests.Until(() => input.IsStarted == true);
        var channel = (Channel)input.Input;
        var dropouts = new DropoutCounter(channel);
        var connections = 0;
        input.Connected += (s, e) => connections++;

        // The stand-in's source closing is the stream dropping.
        channel.ObjectClose();

        Assert.Equal(1, dropouts.Dropouts);
        await EdgeOutputTests.Until(() => connections == 1);
        Assert.Equal("srt://127.0.0.1:9003", channel.GetAddress());
        Assert.Equal(1, channel.Index);
    }
}

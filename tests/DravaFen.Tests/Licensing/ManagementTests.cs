/*
 * Tests MAPIService against a local ManagementServer whose answers are set with Put. One test
 * looks up the StatusListener reception, which the server answers with its own address, then
 * registers through StreamRegistrationManager and checks the status echoed back. The other test
 * checks drive flags and how an unknown reception is handled.
 */
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Standard.Models;
using Stubs.Management;
using Xunit;

namespace DravaFen.Tests.Licensing;

public class ManagementTests
{
    [Fact]
    public async Task AClientRegistersWithTheStatusListener_AndItsStatusComesBack()
    {
        using ManagementServer server = new();
        // The listener reception points back at the same server, so the registration reaches the
        // stub that echoes the status.
        server.Put("receptions/StatusListener", server.Address);
        Uri address = new(server.Address);
        StreamClientInfo info = new() { ClientName = "DravaFen", SoftwareVersion = "1.0", State = StreamClientInfo.States.Idle, Status = "Signed in as diver", Port = 5200 };
        // The host is passed with an http scheme and the port separately, both taken from the
        // server's address.
        MAPIService management = new(false, "http://" + address.Host, address.Port, info);
        StreamRegistrationManager registration = new();
        ClientRegistrationVM received = null;
        registration.OnStatusReceived += (s, vm) => received = vm;

        Uri listener = management.GetReceptionEndpoint(DataRoutingsManagerVM.StatusListener);
        await registration.ConnectAndRegisterAsync(listener.Host, listener.Port, info);

        // The echoed client must keep every field sent in info.
        Assert.Equal("DravaFen", received.Client.ClientName);
        Assert.Equal(StreamClientInfo.States.Idle, received.Client.State);
        Assert.Equal("Signed in as diver", received.Client.Status);
        Assert.Equal(5200, received.Client.Port);
    }

    [Fact]
    public void ACommandIsDrivenOnlyWhenTheServerSaysSo_AndAnUnknownReceptionThrows_OrHasNoEndpoint()
    {
        using ManagementServer server = new();
        Uri address = new(server.Address);
        MAPIService management = new(false, "http://" + address.Host, address.Port, new StreamClientInfo { ClientName = "DravaFen" });

        Assert.False(management.HasDrive((int)MAPIMessages.Commands.NEXUS_WRITELOG));
        // Drive flags are read on each call, so a value put after the first check changes the next
        // answer.
        server.Put($"clients/DravaFen/drives/{(int)MAPIMessages.Commands.NEXUS_WRITELOG}", "true");
        Assert.True(management.HasDrive((int)MAPIMessages.Commands.NEXUS_WRITELOG));
        // The same unknown reception throws from GetReceptionUri but gives null from
        // GetReceptionEndpoint.
        Assert.Throws<HttpRequestException>(() => management.GetReceptionUri(DataRoutingsManagerVM.AAPI));
        Assert.Null(management.GetReceptionEndpoint(DataRoutingsManagerVM.AAPI));
    }
}

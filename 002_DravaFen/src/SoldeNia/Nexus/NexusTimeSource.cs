using DravaFen.Features.Nexus;
using SoldeNia.WPF.Shared.TimeSource;

namespace SoldeNia.Nexus;

/// <summary>
/// The survey time that a Nexus server sends as text lines to the program's Nexus TCP server.
/// </summary>
public class NexusTimeSource : DataTimeSource
{
    /// <summary>
    /// The port the Nexus listener takes; 0 takes a free one.
    /// </summary>
    public int Port { get; set; } = 4001;

    /// <summary>
    /// Starts a Nexus TCP server on the address ("" for every address of this machine) and reads the
    /// time from what it receives.
    /// </summary>
    public NexusTCPServer NexusServerListener(string address)
    {
        var server = new NexusTCPServer(address, Port);
        Input = server;
        return server;
    }

    public override string ToString() => "Nexus Time Source";
}

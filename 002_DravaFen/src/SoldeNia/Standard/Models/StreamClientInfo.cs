namespace SoldeNia.Standard.Models;

/// <summary>
/// What this client tells the management server about itself: name, version, state, address, the
/// port of its API and the outputs others can connect to.
/// </summary>
public class StreamClientInfo
{
    public enum States
    {
        Settings,
        Error,
        Idle
    }

    public string ClientName { get; set; }

    public string SoftwareVersion { get; set; }

    public States State { get; set; }

    public string Status { get; set; }

    public string IP { get; set; }

    public int Port { get; set; }

    public string[] OutboundConnections { get; set; }
}

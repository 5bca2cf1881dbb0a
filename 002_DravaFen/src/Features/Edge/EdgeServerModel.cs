using System.Net;
using System;

namespace DravaFen.Features.Edge;

public class EdgeServerModel
{
    /// <summary>
    /// Address holds the parsed IP and HostAddress the host name string; both are kept separately.
    /// </summary>
    private IPAddress address;
    private string hostAddress;
    private int port;

    public int Port => port;

    /// <summary>
    /// Raised with the new IPAddress.
    /// </summary>
    public event EventHandler<IPAddress> AddressChanged;

    public string HostAddress => hostAddress;

    public IPAddress Address => address;

    /// <summary>
    /// The server's base address as the hub is reached there.
    /// </summary>
    public string Url => $"http://{hostAddress}:{port}";

    /// <summary>
    /// Takes a "host:port" address; the host may be a name or an IP.
    /// </summary>
    public void SetAddress(string hostAndPort)
    {
        var uri = new Uri("http://" + hostAndPort);
        hostAddress = uri.Host;
        port = uri.Port;
        address = IPAddress.TryParse(hostAddress, out var ip) ? ip : Dns.GetHostAddresses(hostAddress)[0];
        AddressChanged?.Invoke(this, address);
    }
}

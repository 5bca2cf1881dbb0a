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
}

using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Serialization;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// Receives text lines over UDP on a local port and raises each one; sends lines to the remote host
/// and port when they are set, else back to the last sender.
/// </summary>
public class SubCUDPListener : ICommunicator
{
    private readonly UdpClient client;
    private IPEndPoint lastSender;

    /// <summary>
    /// Listens at once on the port; 0 takes a free one, which ListeningPort then gives.
    /// </summary>
    [JsonConstructor]
    public SubCUDPListener(int listeningPort)
    {
        client = new UdpClient(new IPEndPoint(IPAddress.Any, listeningPort));
        ListeningPort = ((IPEndPoint)client.Client.LocalEndPoint).Port;
        _ = ReceiveAsync();
    }

    public event EventHandler<string> DataReceived;

    public int ListeningPort { get; }

    public string RemoteHost { get; set; }

    /// <summary>
    /// Who sent the lines that DataReceived raises now.
    /// </summary>
    public IPEndPoint LastSender => lastSender;

    public int RemotePort { get; set; }

    public async Task SendAsync(CommunicationData data)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(data.Data + "\n");
        if (!string.IsNullOrEmpty(RemoteHost))
        {
            await client.SendAsync(bytes, bytes.Length, RemoteHost, RemotePort);
        }
        else if (lastSender is not null)
        {
            await client.SendAsync(bytes, bytes.Length, lastSender);
        }
    }

    public void Dispose() => client.Dispose();

    public override string ToString() => $"UDP {ListeningPort}";

    /// <summary>
    /// Hands the line to each handler; one whose handling fails misses it, and the input keeps
    /// listening.
    /// </summary>
    internal static void Raise(EventHandler<string> handlers, object sender, string line)
    {
        foreach (EventHandler<string> handler in handlers?.GetInvocationList() ?? [])
        {
            try
            {
                handler(sender, line);
            }
            catch (Exception)
            {
            }
        }
    }

    private async Task ReceiveAsync()
    {
        while (true)
        {
            UdpReceiveResult result;
            try
            {
                result = await client.ReceiveAsync();
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                continue;
            }

            lastSender = result.RemoteEndPoint;
            foreach (string line in Encoding.UTF8.GetString(result.Buffer).Split('\n', '\r'))
            {
                if (line.Length > 0)
                {
                    Raise(DataReceived, this, line);
                }
            }
        }
    }
}

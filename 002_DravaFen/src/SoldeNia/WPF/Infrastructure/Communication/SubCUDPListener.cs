using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// Receives text lines over UDP on a local port and raises each one.
/// </summary>
public class SubCUDPListener
{
    private readonly UdpClient client;

    /// <summary>
    /// Listens at once on the port; 0 takes a free one, which ListeningPort then gives.
    /// </summary>
    public SubCUDPListener(int listeningPort)
    {
        client = new UdpClient(new IPEndPoint(IPAddress.Any, listeningPort));
        ListeningPort = ((IPEndPoint)client.Client.LocalEndPoint).Port;
        _ = ReceiveAsync();
    }

    public event EventHandler<string> DataReceived;

    public int ListeningPort { get; }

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

            foreach (string line in Encoding.UTF8.GetString(result.Buffer).Split('\n', '\r'))
            {
                if (line.Length > 0)
                {
                    DataReceived?.Invoke(this, line);
                }
            }
        }
    }
}

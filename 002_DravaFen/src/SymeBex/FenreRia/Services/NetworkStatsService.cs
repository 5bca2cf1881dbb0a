using GalaSoft.MvvmLight;
using System.Net.NetworkInformation;

namespace SymeBex.FenreRia.Services;

/// <summary>
/// Measures the network path to a server: it pings the server once a second and keeps the last
/// round trip time and the share of pings that got no answer.
/// </summary>
public class NetworkStatsService : ObservableObject
{
    private readonly System.Timers.Timer timer = new(1000);
    private int sent;
    private int lost;

    public NetworkStatsService()
    {
        timer.Elapsed += async (s, e) => await MeasureAsync();
    }

    /// <summary>
    /// The host measured; a port after it ("host:port") is left out.
    /// </summary>
    public string Server { get; private set; }

    public long RoundTripTime { get; private set; }

    /// <summary>
    /// In percent of the pings sent since the start.
    /// </summary>
    public double PacketLoss => sent == 0 ? 0 : lost * 100d / sent;

    public void Start(string server)
    {
        Server = server.Split(':')[0];
        sent = lost = 0;
        timer.Start();
        RaisePropertyChanged(nameof(Server));
    }

    public void Stop() => timer.Stop();

    public async Task MeasureAsync()
    {
        using var ping = new Ping();
        PingReply reply = null;
        try
        {
            reply = await ping.SendPingAsync(Server, 1000);
        }
        catch (PingException)
        {
        }
        sent++;
        if (reply?.Status == IPStatus.Success)
        {
            RoundTripTime = reply.RoundtripTime;
            RaisePropertyChanged(nameof(RoundTripTime));
        }
        else
        {
            lost++;
        }
        RaisePropertyChanged(nameof(PacketLoss));
    }
}

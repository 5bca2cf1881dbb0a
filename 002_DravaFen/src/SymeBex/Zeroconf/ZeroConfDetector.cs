/*
 * Browses the local network by multicast DNS for one service type during a fixed listening time,
 * and returns one entry for each service instance heard, named by the instance's first label.
 */
using Makaretu.Dns;
using SoldeNia.WPF.Infrastructure.Communication;

namespace SymeBex.Zeroconf;

/// <summary>
/// Multicast DNS service browsing: a PTR query for the service type, and the answers' SRV and A records give each
/// instance's host address.
/// </summary>
public class ZeroConfDetector : IZeroConfDetector
{
    public async Task<IReadOnlyList<CameraInfo>> BrowseAsync(string serviceType, TimeSpan listenTime)
    {
        // Keyed by the full instance name, so an instance that answers several times keeps one
        // entry, the latest; the lock is needed because answers are handled on the receiving
        // thread while this method waits.
        var found = new Dictionary<string, CameraInfo>();
        using var mdns = new MulticastService();
        using var discovery = new ServiceDiscovery(mdns);
        mdns.AnswerReceived += (sender, e) =>
        {
            var records = e.Message.Answers.Concat(e.Message.AdditionalRecords).ToList();
            foreach (var instance in records.OfType<PTRRecord>().Where(p => p.Name == new DomainName($"{serviceType}.local")))
            {
                var host = records.OfType<SRVRecord>().FirstOrDefault(s => s.Name == instance.DomainName)?.Target;
                // With no A record for the SRV target, or no SRV record at all, the address falls
                // back to the endpoint that sent the answer.
                var address = records.OfType<ARecord>().FirstOrDefault(a => a.Name == host)?.Address ?? e.RemoteEndPoint.Address;
                lock (found)
                {
                    // For an instance named "cam1._x._tcp.local" the entry's Name is "cam1".
                    found[instance.DomainName.ToString()] = new CameraInfo { Name = instance.DomainName.Labels[0], IPAddress = address.ToString() };
                }
            }
        };
        mdns.Start();
        discovery.QueryServiceInstances(serviceType);
        await Task.Delay(listenTime).ConfigureAwait(false);
        mdns.Stop();
        lock (found)
        {
            return found.Values.ToList();
        }
    }
}

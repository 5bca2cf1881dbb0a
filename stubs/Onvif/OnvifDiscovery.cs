// Stand-in for the OnvifDiscovery package (namespaces OnvifDiscovery and OnvifDiscovery.Models),
// which no registry here serves: a small working WS-Discovery client. One Probe for
// NetworkVideoTransmitter goes to the WS-Discovery multicast group (239.255.255.250:3702); the
// ProbeMatches that come back within the listen time are handed out, one device per address.

using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using OnvifDiscovery.Models;

namespace OnvifDiscovery.Models
{
    public class DiscoveryDevice
    {
        /// <summary>The maker, from the device's "name" scope.</summary>
        public string Mfr { get; init; }
        /// <summary>The model, from the device's "hardware" scope.</summary>
        public string Model { get; init; }
        /// <summary>The host of the device's first service address.</summary>
        public string Address { get; init; }
        public IReadOnlyList<string> XAddresses { get; init; }
    }
}

namespace OnvifDiscovery
{
    public class Discovery
    {
        private static readonly IPEndPoint MulticastGroup = new(IPAddress.Parse("239.255.255.250"), 3702);

        /// <summary>Listens <paramref name="timeout"/> seconds; cancelling the token throws OperationCanceledException.</summary>
        public async IAsyncEnumerable<DiscoveryDevice> DiscoverAsync(int timeout, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            using var client = new UdpClient(AddressFamily.InterNetwork);
            var probe = Encoding.UTF8.GetBytes(Probe());
            await client.SendAsync(probe, MulticastGroup, cancellationToken).ConfigureAwait(false);

            using var window = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            window.CancelAfter(TimeSpan.FromSeconds(timeout));
            var seen = new HashSet<string>();
            while (true)
            {
                UdpReceiveResult result;
                try
                {
                    result = await client.ReceiveAsync(window.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    yield break;
                }

                foreach (var device in Parse(result.Buffer))
                {
                    if (seen.Add(device.Address))
                    {
                        yield return device;
                    }
                }
            }
        }

        private static string Probe() =>
            "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\">" +
            $"<s:Header><a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe</a:Action><a:MessageID>urn:uuid:{Guid.NewGuid()}</a:MessageID>" +
            "<a:To s:mustUnderstand=\"1\">urn:schemas-xmlsoap-org:ws:2005:04:discovery</a:To></s:Header>" +
            "<s:Body><Probe xmlns=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\"><Types xmlns:dn=\"http://www.onvif.org/ver10/network/wsdl\">dn:NetworkVideoTransmitter</Types></Probe></s:Body></s:Envelope>";

        /// <summary>The devices of one ProbeMatches message; an answer that isn't one gives none.</summary>
        private static IEnumerable<DiscoveryDevice> Parse(byte[] message)
        {
            XDocument document;
            try
            {
                document = XDocument.Parse(Encoding.UTF8.GetString(message));
            }
            catch (System.Xml.XmlException)
            {
                return [];
            }

            return document.Descendants().Where(e => e.Name.LocalName == "ProbeMatch").Select(match =>
            {
                string Field(string name) => match.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? string.Empty;
                var addresses = Field("XAddrs").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var scopes = Field("Scopes").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string Scope(string kind) => scopes.FirstOrDefault(s => s.StartsWith("onvif://www.onvif.org/" + kind + "/"))?.Split('/').Last();
                var address = addresses.Select(a => Uri.TryCreate(a, UriKind.Absolute, out var uri) ? uri.Host : null).FirstOrDefault(h => h != null);
                return new DiscoveryDevice { Mfr = Scope("name"), Model = Scope("hardware"), Address = address, XAddresses = addresses };
            }).Where(d => d.Address != null).ToList();
        }
    }
}

// Stand-in for the Onvif.Core package (namespaces Onvif.Core.Client and Onvif.Core.Client.Common),
// which no registry here serves: a small working ONVIF client with only what the program calls.
// It speaks SOAP 1.2 over HTTP to the camera's device service (http://<host>/onvif/device_service)
// and to the media service the camera names, signing each call with a WS-Security UsernameToken.

using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Onvif.Core.Client.Common;

namespace Onvif.Core.Client
{
    public class Account
    {
        public Account(string host, string userName, string password)
        {
            Host = host;
            UserName = userName;
            Password = password;
        }

        /// <summary>The camera's address, with ":port" where it isn't 80.</summary>
        public string Host { get; }
        public string UserName { get; }
        public string Password { get; }
    }

    public class Camera
    {
        private readonly Account account;

        public Camera(Account account) => this.account = account;

        public MediaClient Media { get; private set; }

        /// <summary>True when the camera answers the account's signed call for its device information.</summary>
        public async Task<bool> Testing(Account account, Action<Exception> onError)
        {
            try
            {
                await Soap.CallAsync(account, Soap.DeviceService(account), "<GetDeviceInformation xmlns=\"http://www.onvif.org/ver10/device/wsdl\"/>").ConfigureAwait(false);
                return true;
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
                return false;
            }
        }

        /// <summary>Asks the camera where its media service is; null (after onError) when it can't tell.</summary>
        public static Camera Create(Account account, Action<Exception> onError)
        {
            try
            {
                var body = Soap.CallAsync(account, Soap.DeviceService(account),
                    "<GetCapabilities xmlns=\"http://www.onvif.org/ver10/device/wsdl\"><Category>Media</Category></GetCapabilities>").GetAwaiter().GetResult();
                var media = body.Descendants().First(e => e.Name.LocalName == "Media");
                var address = media.Elements().First(e => e.Name.LocalName == "XAddr").Value.Trim();
                return new Camera(account) { Media = new MediaClient(account, new Uri(address)) };
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
                return null;
            }
        }
    }

    public class MediaClient
    {
        private const string MediaNamespace = "http://www.onvif.org/ver10/media/wsdl";
        private const string SchemaNamespace = "http://www.onvif.org/ver10/schema";
        private readonly Account account;
        private readonly Uri address;

        internal MediaClient(Account account, Uri address)
        {
            this.account = account;
            this.address = address;
        }

        public async Task<GetProfilesResponse> GetProfilesAsync()
        {
            var body = await Soap.CallAsync(account, address, $"<GetProfiles xmlns=\"{MediaNamespace}\"/>").ConfigureAwait(false);
            // Only each profile's token is filled; the ONVIF Profile also carries a name and its
            // video source, encoder and other configurations, which stay unset here.
            var profiles = body.Descendants().Where(e => e.Name.LocalName == "Profiles")
                .Select(e => new Profile { token = (string)e.Attribute("token") });
            return new GetProfilesResponse { Profiles = profiles.ToArray() };
        }

        public async Task<MediaUri> GetStreamUriAsync(StreamSetup streamSetup, string profileToken)
        {
            var stream = streamSetup.Stream.ToString().Replace("RTP", "RTP-");
            var request = new XElement(XName.Get("GetStreamUri", MediaNamespace),
                new XElement(XName.Get("StreamSetup", MediaNamespace),
                    new XElement(XName.Get("Stream", SchemaNamespace), stream),
                    new XElement(XName.Get("Transport", SchemaNamespace),
                        new XElement(XName.Get("Protocol", SchemaNamespace), streamSetup.Transport.Protocol.ToString()))),
                new XElement(XName.Get("ProfileToken", MediaNamespace), profileToken));
            var body = await Soap.CallAsync(account, address, request.ToString(SaveOptions.DisableFormatting)).ConfigureAwait(false);
            return new MediaUri { Uri = body.Descendants().First(e => e.Name.LocalName == "Uri").Value.Trim() };
        }
    }

    public class GetProfilesResponse
    {
        public Profile[] Profiles { get; set; }
    }

    public class Profile
    {
        public string token { get; set; }
    }

    public class MediaUri
    {
        public string Uri { get; set; }
    }

    internal static class Soap
    {
        private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };

        public static Uri DeviceService(Account account) => new($"http://{account.Host}/onvif/device_service");

        /// <summary>Posts one signed SOAP request and hands back the answer's Body; HTTP errors and faults throw.</summary>
        public static async Task<XElement> CallAsync(Account account, Uri address, string body)
        {
            var envelope = $"<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\"><s:Header>{Security(account)}</s:Header><s:Body>{body}</s:Body></s:Envelope>";
            using var content = new StringContent(envelope, Encoding.UTF8, "application/soap+xml");
            using var response = await Http.PostAsync(address, content).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var answer = XDocument.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            var answerBody = answer.Root.Elements().First(e => e.Name.LocalName == "Body");
            var fault = answerBody.Elements().FirstOrDefault(e => e.Name.LocalName == "Fault");
            if (fault != null)
            {
                throw new InvalidOperationException("ONVIF fault: " + fault.Value);
            }
            return answerBody;
        }

        /// <summary>The WS-Security UsernameToken: digest = Base64(SHA-1(nonce + created + password)).</summary>
        private static string Security(Account account)
        {
            var nonce = RandomNumberGenerator.GetBytes(16);
            var created = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            var digest = SHA1.HashData([.. nonce, .. Encoding.UTF8.GetBytes(created + account.Password)]);
            var token = new XElement(XName.Get("UsernameToken", WsseNamespace),
                new XElement(XName.Get("Username", WsseNamespace), account.UserName),
                new XElement(XName.Get("Password", WsseNamespace),
                    new XAttribute("Type", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest"),
                    Convert.ToBase64String(digest)),
                new XElement(XName.Get("Nonce", WsseNamespace),
                    new XAttribute("EncodingType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary"),
                    Convert.ToBase64String(nonce)),
                new XElement(XName.Get("Created", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd"), created));
            return new XElement(XName.Get("Security", WsseNamespace), token).ToString(SaveOptions.DisableFormatting);
        }

        private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
    }
}

namespace Onvif.Core.Client.Common
{
    public class StreamSetup
    {
        public StreamType Stream { get; set; }
        public Transport Transport { get; set; }
    }

    public enum StreamType
    {
        /// <summary>
        /// Only RTPUnicast exists here; the ONVIF schema's StreamType also has RTP-Multicast.
        /// </summary>
        RTPUnicast
    }

    public class Transport
    {
        public TransportProtocol Protocol { get; set; }
    }

    public enum TransportProtocol
    {
        /// <summary>
        /// Only UDP exists here; the ONVIF schema's TransportProtocol also has TCP, RTSP and HTTP.
        /// </summary>
        UDP
    }
}

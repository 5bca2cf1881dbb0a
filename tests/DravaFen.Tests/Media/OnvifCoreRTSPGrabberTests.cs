using System.Net;
using System.Text;
using System.Xml.Linq;
using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.Media;

/// <summary>Against an ONVIF camera played by an HTTP/SOAP responder on 127.0.0.1.</summary>
public sealed class OnvifCoreRTSPGrabberTests : IDisposable
{
    private readonly HttpListener listener;
    private readonly List<XElement> calls = new();
    private readonly string host;

    public OnvifCoreRTSPGrabberTests()
    {
        listener = Stubs.Http.HttpStandIn.Listen(out string address);
        host = new Uri(address).Authority;
        _ = AnswerAsync();
    }

    [Fact]
    public async Task TheFirstProfilesStreamComesBackWithTheLogin()
    {
        var uri = await new OnvifCoreRTSPGrabber().GetRTSPUriAsync("admin", "secret", host);

        Assert.Equal("rtsp://admin:secret@127.0.0.1:8554/main", uri.ToString());
        var streamRequest = calls.Single(c => c.Name.LocalName == "GetStreamUri");
        Assert.Equal("main", Value(streamRequest, "ProfileToken"));
        Assert.Equal("RTP-Unicast", Value(streamRequest, "Stream"));
        Assert.Equal("UDP", Value(streamRequest, "Protocol"));

        // A login with '@', ':' or '#' is escaped, so the address still names the camera.
        uri = await new OnvifCoreRTSPGrabber().GetRTSPUriAsync("admin", "p@ss:#1", host);
        Assert.Equal("127.0.0.1", uri.Host);
        Assert.Equal("admin:p@ss:#1", Uri.UnescapeDataString(uri.UserInfo));
    }

    [Fact]
    public async Task ARefusedLoginGivesNoAddress()
    {
        var uri = await new OnvifCoreRTSPGrabber().GetRTSPUriAsync("guest", "secret", host);

        Assert.Null(uri);
    }

    public void Dispose() => listener.Close();

    private async Task AnswerAsync()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }

            var request = XDocument.Load(context.Request.InputStream);
            var call = request.Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
            lock (calls)
            {
                calls.Add(call);
            }
            var answer = Value(request.Root!, "Username") != "admin" ? null : call.Name.LocalName switch
            {
                "GetDeviceInformation" => "<GetDeviceInformationResponse xmlns='http://www.onvif.org/ver10/device/wsdl'><Model>P1</Model></GetDeviceInformationResponse>",
                "GetCapabilities" => $"<GetCapabilitiesResponse xmlns='http://www.onvif.org/ver10/device/wsdl'><Capabilities><Media xmlns='http://www.onvif.org/ver10/schema'><XAddr>http://{host}/onvif/media_service</XAddr></Media></Capabilities></GetCapabilitiesResponse>",
                "GetProfiles" => "<GetProfilesResponse xmlns='http://www.onvif.org/ver10/media/wsdl'><Profiles token='main'/><Profiles token='sub'/></GetProfilesResponse>",
                "GetStreamUri" => "<GetStreamUriResponse xmlns='http://www.onvif.org/ver10/media/wsdl'><MediaUri><Uri>rtsp://127.0.0.1:8554/main</Uri></MediaUri></GetStreamUriResponse>",
                _ => null
            };
            context.Response.StatusCode = answer == null ? 400 : 200;
            context.Response.ContentType = "application/soap+xml";
            var body = answer ?? "<s:Fault><s:Reason><s:Text>Not authorized</s:Text></s:Reason></s:Fault>";
            var bytes = Encoding.UTF8.GetBytes($"<s:Envelope xmlns:s='http://www.w3.org/2003/05/soap-envelope'><s:Body>{body}</s:Body></s:Envelope>");
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    private static string Value(XElement element, string name) =>
        element.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
}

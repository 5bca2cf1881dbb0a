// Stand-in for a Rayfin subsea camera, a device that can't be had here. It answers the HTTP routes that the
// program's RestHelper calls from the state it keeps (what it was sent, and the readings its starter gives it),
// answers ONVIF WS-Discovery probes with its name, announces its RTSP video over zero-conf (mDNS), and sends its readings as UDP data lines. Its RTSP video is the
// MediaLooks stand-in's, as for any input. A route is one line in Routes(); a kept setting is Keep("Name").

using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Makaretu.Dns;

namespace Stubs.Rayfin;

public sealed class RayfinCameraDevice : IDisposable
{
    private static readonly IPEndPoint DiscoveryGroup = new(IPAddress.Parse("239.255.255.250"), 3702);
    private readonly HttpListener listener = new();
    private readonly UdpClient discovery = new();
    private readonly UdpClient data = new(new IPEndPoint(IPAddress.Loopback, 0));
    private readonly Timer dataTimer;
    private readonly MulticastService mdns = new();
    private readonly ServiceDiscovery zeroConf;
    private readonly Dictionary<string, Func<string, string, string>> routes;
    private readonly Dictionary<string, string> state = new();
    private readonly HashSet<string> changed = new();

    /// <param name="name">The name it gives in discovery, e.g. "SoldeNia Rayfin #123 v2.1".</param>
    /// <param name="port">Its HTTP port on 127.0.0.1; 0 takes a free one.</param>
    public RayfinCameraDevice(string name, int port = 0)
    {
        Name = name;
        if (port == 0)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }

        Address = $"127.0.0.1:{port}";
        routes = Routes();
        listener.Prefixes.Add($"http://{Address}/");
        listener.Start();
        _ = AnswerAsync();

        discovery.ExclusiveAddressUse = false;
        discovery.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        discovery.Client.Bind(new IPEndPoint(IPAddress.Any, DiscoveryGroup.Port));
        discovery.JoinMulticastGroup(DiscoveryGroup.Address);
        _ = AnswerProbesAsync();
        zeroConf = new ServiceDiscovery(mdns);
        mdns.Start();
        zeroConf.Advertise(new ServiceProfile(new DomainName(Name.Replace(".", "\\.")), "_rtsp._tcp", 5540, [IPAddress.Loopback]));

        dataTimer = new Timer(_ => SendData(), null, 0, 200);
    }

    public string Name { get; }

    /// <summary>Host and port of its HTTP API, the camera address the program is pointed at.</summary>
    public string Address { get; }

    /// <summary>How many WS-Discovery probes it has answered.</summary>
    public int ProbesAnswered { get; private set; }

    /// <summary>Where it sends a line of its DataReadings, "Name=value" apart by commas, every 200 ms; null sends nothing.</summary>
    public IPEndPoint DataDestination { get; set; }

    public string[] DataReadings { get; set; } = [];

    public string this[string key]
    {
        get { lock (state) return state.GetValueOrDefault(key); }
        set { lock (state) { state[key] = value; changed.Add(key); } }
    }

    public void Dispose()
    {
        dataTimer.Dispose();
        zeroConf.Dispose();
        mdns.Dispose();
        listener.Close();
        discovery.Dispose();
        data.Dispose();
    }

    /// <summary>Each route: its verb and path, a number segment written {id}, and what it does with the id and body.</summary>
    private Dictionary<string, Func<string, string, string>> Routes() => new()
    {
        ["GET ping"] = (_, _) => string.Empty,
        ["GET state"] = (_, _) => Read(all: true),
        ["GET state/changes"] = (_, _) => Read(all: false),
        ["PUT led/strobe/state"] = Keep("StrobeIsOn"),
        ["PUT led/lamp/state"] = Keep("LampIsOn"),
        ["PUT led/strobe/brightness"] = Keep("StrobeBrightness"),
        ["PUT led/lamp/brightness"] = Keep("LampBrightness"),
        ["PUT laser/state"] = Keep("LaserIsOn"),
        ["PUT laser/mantaray/vertical"] = Keep("MantarayIsVertical"),
        ["PUT imu/{id}/tilt-offset"] = (id, body) => Keep($"Imu{id}TiltOffset")(id, body),
        ["PUT imu/roll-offset"] = Keep("ImuRollOffset"),
        ["PUT imu/configuration"] = Keep("ImuConfiguration"),
        ["POST imu/{id}/reset"] = (id, _) =>
        {
            this[$"Imu{id}TiltOffset"] = "0";
            this["IMUDebugInfo"] = $"IMU {id} reset";
            return string.Empty;
        },
        ["PUT image/flip"] = Keep("ImageFlip"),
        ["PUT rtsp/quality"] = Keep("RtspQuality"),
        ["PUT rtsp/encoder"] = (_, body) =>
        {
            using var encoder = JsonDocument.Parse(body);
            this["RtspEncoder"] = encoder.RootElement.GetProperty("Encoder").GetString();
            this["RtspBitrate"] = encoder.RootElement.GetProperty("Bitrate").GetRawText();
            return string.Empty;
        },
        ["POST rdi/start"] = (_, body) =>
        {
            this["RDIInterval"] = body;
            this["IsRDIing"] = "true";
            return string.Empty;
        },
        ["POST rdi/stop"] = (_, _) =>
        {
            this["IsRDIing"] = "false";
            return string.Empty;
        },
        ["GET rdi"] = (_, _) => this["IsRDIing"] ?? "false",
        ["POST rtsp/restart"] = (_, _) =>
        {
            this["RtspRestarts"] = (int.Parse(this["RtspRestarts"] ?? "0") + 1).ToString();
            return string.Empty;
        },
        ["POST still"] = (_, _) => Count("StillsTaken", JsonSerializer.Serialize(Still())),
        ["POST still/internal"] = (_, body) =>
        {
            this["StillExif"] = body;
            return Count("StillsKept", string.Empty);
        },
        ["POST recording/start"] = (_, _) =>
        {
            this["RecordingStarted"] = DateTime.UtcNow.ToString("O");
            this["IsRecording"] = "true";
            return string.Empty;
        },
        ["POST recording/stop"] = (_, _) =>
        {
            this["RecordingDuration"] = Recorded();
            this["IsRecording"] = "false";
            return string.Empty;
        },
        ["GET recording"] = (_, _) => JsonSerializer.Serialize(new Dictionary<string, string>
        {
            ["IsRecording"] = this["IsRecording"] ?? "false",
            ["RecordingDuration"] = Recorded(),
            ["Encoder"] = this["Encoder"],
            ["Resolution"] = this["Resolution"],
        }),
        ["GET files/templates"] = (_, _) => JsonSerializer.Serialize(new[] { "RecordingDirectory", "RecordingFilename", "StillDirectory", "StillFilename" }.ToDictionary(k => k, k => this[k])),
        ["PUT files/templates"] = KeepAll,
        ["PUT exif/gps"] = KeepAll,
        ["PUT update/rom"] = (_, body) =>
        {
            using var rom = JsonDocument.Parse(body);
            this["UpdateRomVersion"] = rom.RootElement.GetProperty("version").GetString();
            this["UpdateRomSize"] = rom.RootElement.GetProperty("rom").GetBytesFromBase64().Length.ToString();
            return string.Empty;
        },
        ["POST restart"] = (_, _) =>
        {
            if (this["UpdateRomVersion"] is { } version)
            {
                this["RomVersion"] = version;
            }

            return Count("Restarts", string.Empty);
        },
    };

    /// <summary>Each value of a JSON object kept under its name, as Keep keeps one.</summary>
    private string KeepAll(string id, string body)
    {
        using var values = JsonDocument.Parse(body);
        foreach (var value in values.RootElement.EnumerateObject())
        {
            Keep(value.Name)(id, value.Value.GetRawText());
        }

        return string.Empty;
    }

    /// <summary>Counts one more under the key, and answers the answer given.</summary>
    private string Count(string key, string answer)
    {
        this[key] = (int.Parse(this[key] ?? "0") + 1).ToString();
        return answer;
    }

    /// <summary>The seconds recorded: so far while recording, else those of the last recording.</summary>
    private string Recorded() => this["IsRecording"] == "true"
        ? (DateTime.UtcNow - DateTime.Parse(this["RecordingStarted"], null, System.Globalization.DateTimeStyles.RoundtripKind)).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture)
        : this["RecordingDuration"] ?? "0";

    /// <summary>A still as the camera sends it: a blank JPEG of its Resolution ("1920x1080"), 64 by 48 when it has none.</summary>
    private byte[] Still()
    {
        var size = (this["Resolution"] ?? "64x48").Split('x').Select(int.Parse).ToArray();
        using var image = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgb24>(size[0], size[1]);
        using var jpeg = new MemoryStream();
        SixLabors.ImageSharp.ImageExtensions.SaveAsJpeg(image, jpeg);
        return jpeg.ToArray();
    }

    /// <summary>A setting kept as sent: a JSON string as its text, any other JSON value as written.</summary>
    private Func<string, string, string> Keep(string key) => (_, body) =>
    {
        using var value = JsonDocument.Parse(body);
        this[key] = value.RootElement.ValueKind == JsonValueKind.String ? value.RootElement.GetString() : value.RootElement.GetRawText();
        return string.Empty;
    };

    /// <summary>The whole state, or what changed since the last read; either way, nothing stays changed.</summary>
    private string Read(bool all)
    {
        lock (state)
        {
            var values = state.Where(v => all || changed.Contains(v.Key)).ToDictionary();
            changed.Clear();
            return JsonSerializer.Serialize(values);
        }
    }

    private async Task AnswerAsync()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }

            var path = context.Request.Url!.AbsolutePath.Trim('/');
            var id = Regex.Match(path, @"(?<=/)\d+(?=/|$)").Value;
            var key = $"{context.Request.HttpMethod} {Regex.Replace(path, @"(?<=/)\d+(?=/|$)", "{id}")}";
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var answer = routes.TryGetValue(key, out var route) ? route(id, body) : null;
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    private async Task AnswerProbesAsync()
    {
        var space = Name.IndexOf(' ');
        var maker = Name[..space];
        var model = Name[(space + 1)..].Replace(" ", "%20");
        while (true)
        {
            UdpReceiveResult probe;
            try
            {
                probe = await discovery.ReceiveAsync();
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            var message = Encoding.UTF8.GetString(probe.Buffer);
            if (!message.Contains("Probe>") && !message.Contains("Probe "))
            {
                continue;
            }

            var match =
                "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\">" +
                "<s:Body><d:ProbeMatches><d:ProbeMatch>" +
                $"<d:Scopes>onvif://www.onvif.org/name/{maker} onvif://www.onvif.org/hardware/{model}</d:Scopes>" +
                $"<d:XAddrs>http://{Address}/onvif/device_service</d:XAddrs>" +
                "</d:ProbeMatch></d:ProbeMatches></s:Body></s:Envelope>";
            ProbesAnswered++;
            await discovery.SendAsync(Encoding.UTF8.GetBytes(match), probe.RemoteEndPoint);
        }
    }

    private void SendData()
    {
        var destination = DataDestination;
        if (destination != null && DataReadings.Length > 0)
        {
            data.Send(Encoding.UTF8.GetBytes(string.Join(",", DataReadings.Select(r => $"{r}={this[r]}"))), destination);
        }
    }
}

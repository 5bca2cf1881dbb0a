// Stand-in for a Rayfin subsea camera, a device that can't be had here. It answers the HTTP routes that the
// program's RestHelper calls from the state it keeps (what it was sent, and the readings its starter gives it),
// answers ONVIF WS-Discovery probes with its name, announces its RTSP video over zero-conf (mDNS), and sends its readings as UDP data lines. Its RTSP video is the
// MediaLooks stand-in's, as for any input. A route is one line in Routes(); a kept setting is Keep("Name").

using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Makaretu.Dns;

namespace Stubs.Rayfin;

public sealed class RayfinCameraDevice : IDisposable
{
    private static readonly IPEndPoint DiscoveryGroup = new(IPAddress.Parse("239.255.255.250"), 3702);
    private readonly HttpListener listener;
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
    /// <param name="discoverable">Whether it answers discovery, which finds every camera of this machine, those of other test runs too.</param>
    public RayfinCameraDevice(string name, int port = 0, bool discoverable = true)
    {
        Name = name;
        routes = Routes();
        if (port == 0)
        {
            listener = Stubs.Http.HttpStandIn.Listen(out var address);
            Address = new Uri(address).Authority;
        }
        else
        {
            Address = $"127.0.0.1:{port}";
            listener = new HttpListener();
            listener.Prefixes.Add($"http://{Address}/");
            listener.Start();
        }

        _ = AnswerAsync();

        if (discoverable)
        {
            discovery.ExclusiveAddressUse = false;
            discovery.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            discovery.Client.Bind(new IPEndPoint(IPAddress.Any, DiscoveryGroup.Port));
            discovery.JoinMulticastGroup(DiscoveryGroup.Address);
            _ = AnswerProbesAsync();
            zeroConf = new ServiceDiscovery(mdns);
            mdns.Start();
            zeroConf.Advertise(new ServiceProfile(new DomainName(Name.Replace(".", "\\.")), "_rtsp._tcp", 5540, [IPAddress.Loopback]));
        }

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
        zeroConf?.Dispose();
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
        ["POST multisense/zero"] = Count("MultiSenseZeroings"),
        ["PUT camera/iso"] = Keep("ISO"),
        ["PUT camera/shutter"] = Keep("ShutterSpeed"),
        ["PUT camera/shutter/limit"] = Keep("ShutterLimit"),
        ["PUT camera/shutter/lock"] = Keep("IsShutterLocked"),
        ["PUT camera/exposure"] = Keep("ExposureValue"),
        ["PUT camera/exposure/manual"] = Keep("IsManualExposure"),
        ["PUT camera/exposure/stops"] = Keep("ExposureStops"),
        ["PUT camera/focus"] = Keep("FocusValue"),
        ["PUT camera/focus/manual"] = Keep("IsManualFocus"),
        ["PUT camera/focus/limit"] = Keep("FocusLimit"),
        ["PUT camera/zoom"] = Keep("ZoomValue"),
        ["PUT camera/jpeg"] = Keep("IsJpeg"),
        ["PUT camera/jpeg/quality"] = Keep("JPEGQuality"),
        ["PUT camera/nickname"] = Keep("Nickname"),
        ["POST camera/restart"] = (id, body) =>
        {
            if (this["UpdateRomVersion"] is { } version)
            {
                this["RomVersion"] = version;
            }

            return Count("Restarts")(id, body);
        },
        ["POST camera/reinitialize"] = Count("Reinitializations"),
        ["PUT pantilt/move"] = Keep("PanTiltMove"),
        ["POST pantilt/stop"] = (id, _) => Keep("PanTiltMove")(id, "{\"Pan\":0,\"Tilt\":0}"),
        ["PUT pantilt/endstops"] = Keep("PanTiltEndstops"),
        ["GET pantilt"] = (_, _) => this["PanTiltPosition"] ?? "{\"Pan\":0,\"Tilt\":0}",
        ["PUT aux/{id}/device"] = (id, body) => Keep($"Aux{id}Device")(id, body),
        ["PUT aux/{id}/serial"] = (id, body) => KeepEach($"Aux{id}")(id, body),
        ["PUT expansion/{id}/state"] = (id, body) =>
        {
            var ports = JsonNode.Parse(this["ExpansionPorts"] ?? "{\"Outputs\":[]}")!;
            var output = ports["Outputs"]!.AsArray().FirstOrDefault(o => (string)o!["Id"] == id);
            if (output == null)
            {
                return null;
            }

            output["IsOn"] = bool.Parse(body);
            this["ExpansionPorts"] = ports.ToJsonString();
            return string.Empty;
        },
        ["PUT whitebalance/auto"] = Keep("WhiteBalanceIsAuto"),
        ["PUT whitebalance/gains"] = Keep("WhiteBalanceGains"),
        ["PUT whitebalance/preset"] = (id, body) =>
        {
            var name = JsonSerializer.Deserialize<string>(body);
            this["WhiteBalanceGains"] = this[$"WhiteBalancePreset {name}"] ?? this["WhiteBalanceGains"];
            return Keep("WhiteBalancePreset")(id, body);
        },
        ["POST whitebalance/presets"] = (_, body) =>
        {
            using var preset = JsonDocument.Parse(body);
            var name = preset.RootElement.GetProperty("Name").GetString();
            this[$"WhiteBalancePreset {name}"] = preset.RootElement.GetProperty("Gains").GetRawText();
            this["WhiteBalancePresets"] = JsonSerializer.Serialize(Presets().Append(name).Distinct());
            return string.Empty;
        },
        ["DELETE whitebalance/presets"] = (_, body) =>
        {
            this["WhiteBalancePresets"] = JsonSerializer.Serialize(Presets().Where(p => p != JsonSerializer.Deserialize<string>(body)));
            return string.Empty;
        },
        ["PUT network/dhcp"] = (id, _) => Keep("IsStaticIP")(id, "false"),
        ["PUT network/static"] = (id, body) => KeepEach(string.Empty)(id, body) + Keep("IsStaticIP")(id, "true"),
        ["POST network/recover"] = (id, body) => JsonSerializer.Deserialize<string>(body) == this["SerialNumber"] ? Keep("IsStaticIP")(id, "false") : string.Empty,
        ["PUT time"] = KeepEach(string.Empty),
        ["PUT time/zone"] = Keep("TimeZone"),
        ["PUT time/ntp"] = (id, body) => KeepEach(string.Empty)(id, body) + Keep("ClockMode")(id, "\"NTP\""),
        ["PUT time/ntp/threshold"] = Keep("NtpClockDriftThreshold"),
        ["PUT video/output"] = Keep("OutputFormat"),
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
        ["POST rtsp/restart"] = Count("RtspRestarts"),
        ["POST still"] = (id, body) => Count("StillsTaken")(id, body) + JsonSerializer.Serialize(Still()),
        ["POST still/internal"] = (id, body) =>
        {
            this["StillExif"] = body;
            return Count("StillsKept")(id, body);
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
        ["PUT files/templates"] = KeepEach(string.Empty),
        ["PUT exif/gps"] = KeepEach(string.Empty),
        ["PUT update/rom"] = (_, body) =>
        {
            using var rom = JsonDocument.Parse(body);
            this["UpdateRomVersion"] = rom.RootElement.GetProperty("Version").GetString();
            this["UpdateRomSize"] = rom.RootElement.GetProperty("Rom").GetBytesFromBase64().Length.ToString();
            return string.Empty;
        },
    };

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

    /// <summary>Each member of a JSON object that isn't null, kept as Keep keeps a setting, under its name after the prefix.</summary>
    private Func<string, string, string> KeepEach(string prefix) => (id, body) =>
    {
        using var values = JsonDocument.Parse(body);
        foreach (var value in values.RootElement.EnumerateObject().Where(v => v.Value.ValueKind != JsonValueKind.Null))
        {
            Keep(prefix + value.Name)(id, value.Value.GetRawText());
        }

        return string.Empty;
    };

    /// <summary>A request the device counts, such as a restart.</summary>
    private Func<string, string, string> Count(string key) => (_, _) =>
    {
        this[key] = (int.Parse(this[key] ?? "0") + 1).ToString();
        return string.Empty;
    };

    /// <summary>The names of the white balance presets it keeps.</summary>
    private string[] Presets() => JsonSerializer.Deserialize<string[]>(this["WhiteBalancePresets"] ?? "[]")!;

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
            // Any message holding a Probe element is answered, whatever Types or Scopes it asks
            // for, whereas a WS-Discovery target service answers only probes whose Types and
            // Scopes it matches.
            if (!message.Contains("Probe>") && !message.Contains("Probe "))
            {
                continue;
            }

            // The match holds only Scopes and XAddrs. WS-Discovery also calls for a SOAP header
            // with Action, MessageID and a RelatesTo naming the probe. It also calls for an
            // EndpointReference and a MetadataVersion in each ProbeMatch. None of these are sent
            // here.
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

using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Infrastructure.Logging.Data;
using GalaSoft.MvvmLight;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

namespace DravaFen.Features.Rayfin
{
    public class RestHelper : ObservableObject
    {
        /// <summary>
        /// 10000 ms, that is ten seconds.
        /// </summary>
        private const int DefaultTimeout = 10000;

        private readonly RayfinIPService rayfinIPService;

        private readonly HttpClient client = new() { Timeout = TimeSpan.FromMilliseconds(DefaultTimeout) };

        private bool isConnected;

        private string receivedExpansionPorts;

        public RestHelper(RayfinIPService rayfinIPService)
        {
            this.rayfinIPService = rayfinIPService;
        }

        public bool IsConnected
        {
            get => isConnected;
            set => Set(ref isConnected, value);
        }

        public bool IsRayfinDisabled { get; set; }

        public Dictionary<string, ConnectedUnit> ConnectedUnits { get; } = new();

        public System.Collections.ObjectModel.ObservableCollection<string> IMUDebugInfo { get; } = new();

        public string ReceivedExpansionPorts
        {
            get => receivedExpansionPorts;
            set => Set(ref receivedExpansionPorts, value);
        }

        /// <summary>
        /// Raises the change again on this helper, so its listeners act as if the camera had sent it.
        /// </summary>
        public void ReplayPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        public async Task<bool> PingAsync() => await SendAsync(HttpMethod.Get, "ping").ConfigureAwait(false) != null;

        /// <summary>
        /// The camera's whole state, or only what changed since the last read; null when the camera doesn't answer.
        /// </summary>
        public async Task<RayfinState> GetStateAsync(bool full)
        {
            string json = await SendAsync(HttpMethod.Get, full ? "state" : "state/changes").ConfigureAwait(false);
            return string.IsNullOrEmpty(json) ? null : new RayfinState(JsonSerializer.Deserialize<Dictionary<string, string>>(json));
        }

        /// <summary>
        /// Takes what the helper's own members show from a state the camera sent.
        /// </summary>
        public void Update(RayfinState state)
        {
            if (state.TryGet(nameof(ConnectedUnits), out string units))
            {
                ConnectedUnits.Clear();
                foreach (var unit in JsonSerializer.Deserialize<Dictionary<string, ConnectedUnit>>(units))
                {
                    ConnectedUnits[unit.Key] = unit.Value;
                }
            }

            if (state.TryGet(nameof(IMUDebugInfo), out string info))
            {
                IMUDebugInfo.Add(info);
            }

            if (state.TryGet("ExpansionPorts", out string ports))
            {
                ReceivedExpansionPorts = ports;
            }
        }

        public void SetImuTiltOffset(int id, float offset) => Send(HttpMethod.Put, $"imu/{id}/tilt-offset", offset);

        public void SetIMURollOffset(float offset) => Send(HttpMethod.Put, "imu/roll-offset", offset);

        public Task SetIMUConfigurationAsync(int x, int y, int z) => SendAsync(HttpMethod.Put, "imu/configuration", new[] { x, y, z });

        public void SendResetImu(int id) => Send(HttpMethod.Post, $"imu/{id}/reset");

        public Task FlipImageAsync(int degrees) => SendAsync(HttpMethod.Put, "image/flip", degrees);

        public void SetLedStrobeState(bool state) => Send(HttpMethod.Put, "led/strobe/state", state);

        public void SetLedLampState(bool state) => Send(HttpMethod.Put, "led/lamp/state", state);

        public void SetLedStrobeBrightness(int brightness) => Send(HttpMethod.Put, "led/strobe/brightness", brightness);

        public void SetLedLampBrightness(int brightness) => Send(HttpMethod.Put, "led/lamp/brightness", brightness);

        public void SendMantaray(bool isVertical) => Send(HttpMethod.Put, "laser/mantaray/vertical", isVertical);

        public void SetLaser(bool on) => Send(HttpMethod.Put, "laser/state", on);

        public void ZeroMultiSense() => Send(HttpMethod.Post, "multisense/zero");

        public void SetIso(int iso) => Send(HttpMethod.Put, "camera/iso", iso);

        public void SetShutterSpeed(long shutterSpeed) => Send(HttpMethod.Put, "camera/shutter", shutterSpeed);

        public void SetShutterLimit(long shutterLimit) => Send(HttpMethod.Put, "camera/shutter/limit", shutterLimit);

        public void SetShutterLock(bool isLocked) => Send(HttpMethod.Put, "camera/shutter/lock", isLocked);

        public void SetExposureValue(float exposureValue) => Send(HttpMethod.Put, "camera/exposure", exposureValue);

        public void SetManualExposure(bool isManual) => Send(HttpMethod.Put, "camera/exposure/manual", isManual);

        public void SetExposureStops(int stops) => Send(HttpMethod.Put, "camera/exposure/stops", stops);

        public void SetFocus(float focus) => Send(HttpMethod.Put, "camera/focus", focus);

        public void SetManualFocus(bool isManual) => Send(HttpMethod.Put, "camera/focus/manual", isManual);

        public void SetFocusLimit(string limit) => Send(HttpMethod.Put, "camera/focus/limit", limit);

        public void SetZoom(float zoom) => Send(HttpMethod.Put, "camera/zoom", zoom);

        public void SetImageFormat(bool isJpeg) => Send(HttpMethod.Put, "camera/jpeg", isJpeg);

        public void SetJpegQuality(int quality) => Send(HttpMethod.Put, "camera/jpeg/quality", quality);

        public void SetNickname(string nickname) => Send(HttpMethod.Put, "camera/nickname", nickname);

        public void RestartCamera() => Send(HttpMethod.Post, "camera/restart");

        public void ReinitializeCamera() => Send(HttpMethod.Post, "camera/reinitialize");

        /// <summary>
        /// Drives the pan and tilt unit at the given speeds until StopPanTilt.
        /// </summary>
        public void MovePanTilt(double pan, double tilt) => Send(HttpMethod.Put, "pantilt/move", new { Pan = pan, Tilt = tilt });

        public void StopPanTilt() => Send(HttpMethod.Post, "pantilt/stop");

        /// <summary>
        /// The unit's position as JSON, { "Pan", "Tilt" }; null when the camera doesn't answer.
        /// </summary>
        public Task<string> GetPanTiltPositionAsync() => SendAsync(HttpMethod.Get, "pantilt");

        public void SetPanTiltEndstops(bool enabled) => Send(HttpMethod.Put, "pantilt/endstops", enabled);

        public void SetAuxDevice(int port, string device) => Send(HttpMethod.Put, $"aux/{port}/device", device);

        public void SetAuxSerial(int port, string serialStandard, string baudRate) => Send(HttpMethod.Put, $"aux/{port}/serial", new { SerialStandard = serialStandard, BaudRate = baudRate });

        public void SetExpansionOutput(string id, bool isOn) => Send(HttpMethod.Put, $"expansion/{id}/state", isOn);

        public void SetWhiteBalanceAuto(bool isAuto) => Send(HttpMethod.Put, "whitebalance/auto", isAuto);

        public void SetWhiteBalanceGains(float r, float g, float b) => Send(HttpMethod.Put, "whitebalance/gains", new[] { r, g, b });

        public void SelectWhiteBalancePreset(string name) => Send(HttpMethod.Put, "whitebalance/preset", name);

        /// <summary>
        /// Keeps the gains given on the camera as a preset of that name.
        /// </summary>
        public void SaveWhiteBalancePreset(string name, float r, float g, float b) => Send(HttpMethod.Post, "whitebalance/presets", new { Name = name, Gains = new[] { r, g, b } });

        public void DeleteWhiteBalancePreset(string name) => Send(HttpMethod.Delete, "whitebalance/presets", name);

        public void EnableDHCP() => Send(HttpMethod.Put, "network/dhcp");

        public void SetStaticIP(string ipAddress, string subnetMask, string gateway, string dns1, string dns2) => Send(HttpMethod.Put, "network/static", new { StaticIPAddress = ipAddress, SubnetMask = subnetMask, Gateway = gateway, DNS1 = dns1, DNS2 = dns2 });

        /// <summary>
        /// Asks the camera of that serial number to go back to DHCP.
        /// </summary>
        public void RecoverToDHCP(string serialNumber) => Send(HttpMethod.Post, "network/recover", serialNumber);

        /// <summary>
        /// Sets the camera's clock, which then follows the clock mode given.
        /// </summary>
        public void SetTime(DateTime time, string clockMode) => Send(HttpMethod.Put, "time", new { SystemDateTime = time, ClockMode = clockMode });

        public void SetTimeZone(string timeZone) => Send(HttpMethod.Put, "time/zone", timeZone);

        public void EnableNTP(string server, double driftThreshold) => Send(HttpMethod.Put, "time/ntp", new { NtpServer = server, NtpClockDriftThreshold = driftThreshold });

        public void SetNtpClockDriftThreshold(double driftThreshold) => Send(HttpMethod.Put, "time/ntp/threshold", driftThreshold);

        public void SetVideoOutput(string format) => Send(HttpMethod.Put, "video/output", format);

        public Task SetRtspQualityAsync(string quality) => SendAsync(HttpMethod.Put, "rtsp/quality", quality);

        public Task SetRtspEncoderAsync(string encoder, int bitrate) => SendAsync(HttpMethod.Put, "rtsp/encoder", new { Encoder = encoder, Bitrate = bitrate });

        public Task RestartRtspAsync() => SendAsync(HttpMethod.Post, "rtsp/restart");

        /// <summary>
        /// Has the camera take a still every interval seconds until StopRDIAsync.
        /// </summary>
        public Task StartRDIAsync(double interval) => SendAsync(HttpMethod.Post, "rdi/start", interval);

        public Task StopRDIAsync() => SendAsync(HttpMethod.Post, "rdi/stop");

        /// <summary>
        /// Whether the camera is taking timed stills; throws when the camera doesn't answer.
        /// </summary>
        public async Task<bool> GetIsRDIingAsync()
        {
            return bool.Parse(await SendAsync(HttpMethod.Get, "rdi").ConfigureAwait(false) ?? throw new HttpRequestException("The camera didn't answer."));
        }

        public string IPAddress => rayfinIPService.IPAddress;

        /// <summary>
        /// A still that the camera takes and sends; null when the camera doesn't answer.
        /// </summary>
        public async Task<byte[]> TakeStillAsync()
        {
            string json = await SendAsync(HttpMethod.Post, "still").ConfigureAwait(false);
            return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize<byte[]>(json);
        }

        /// <summary>
        /// Has the camera take a still and keep it, with the EXIF tags given; false when the camera doesn't answer.
        /// </summary>
        public async Task<bool> TakeInternalStillAsync(Dictionary<ExifLibrary.ExifTag, object> exif) => await SendAsync(HttpMethod.Post, "still/internal", exif).ConfigureAwait(false) != null;

        public async Task<bool> StartRecordingAsync() => await SendAsync(HttpMethod.Post, "recording/start").ConfigureAwait(false) != null;

        public async Task<bool> StopRecordingAsync() => await SendAsync(HttpMethod.Post, "recording/stop").ConfigureAwait(false) != null;

        /// <summary>
        /// The camera's recorder: IsRecording, RecordingDuration (in seconds), Encoder and Resolution; null when the
        /// camera doesn't answer.
        /// </summary>
        public async Task<RayfinState> GetRecordingAsync()
        {
            string json = await SendAsync(HttpMethod.Get, "recording").ConfigureAwait(false);
            return string.IsNullOrEmpty(json) ? null : new RayfinState(JsonSerializer.Deserialize<Dictionary<string, string>>(json));
        }

        /// <summary>
        /// The camera's directory and file name templates for recordings and stills, by name; null when the camera
        /// doesn't answer.
        /// </summary>
        public async Task<Dictionary<string, string>> GetFileTemplatesAsync()
        {
            string json = await SendAsync(HttpMethod.Get, "files/templates").ConfigureAwait(false);
            return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize<Dictionary<string, string>>(json);
        }

        public async Task<bool> SetFileTemplatesAsync(Dictionary<string, string> templates) => await SendAsync(HttpMethod.Put, "files/templates", templates).ConfigureAwait(false) != null;

        /// <summary>
        /// The GPS position the camera writes into the EXIF data of its stills.
        /// </summary>
        public async Task<bool> SetExifGpsAsync(string latitude, string longitude, string latitudeRef, string longitudeRef) =>
            await SendAsync(HttpMethod.Put, "exif/gps", new { GPSLatitude = latitude, GPSLongitude = longitude, GPSLatitudeRef = latitudeRef, GPSLongitudeRef = longitudeRef }).ConfigureAwait(false) != null;

        /// <summary>
        /// Hands the camera a ROM of the version given, which it installs when it restarts.
        /// </summary>
        public async Task<bool> PushRomAsync(string version, byte[] rom) => await SendAsync(HttpMethod.Put, "update/rom", new { Version = version, Rom = rom }).ConfigureAwait(false) != null;

        /// <summary>
        /// Sends and waits for the camera's answer, as the calls that return nothing do.
        /// </summary>
        private void Send(HttpMethod method, string route, object value = null)
        {
            SendAsync(method, route, value).GetAwaiter().GetResult();
        }

        /// <summary>
        /// One call to the camera: the value goes as a JSON body; the answer's text comes back, or null when the
        /// camera refuses or can't be reached. A server that stops answers the calls it holds with an empty text, which
        /// the calls that read JSON take as no answer.
        /// </summary>
        private async Task<string> SendAsync(HttpMethod method, string route, object value = null)
        {
            try
            {
                using var request = new HttpRequestMessage(method, $"http://{rayfinIPService.IPAddress}/{route}");
                request.Content = value == null ? null : JsonContent.Create(value, options: JsonSerializerOptions.Default);
                using var response = await client.SendAsync(request).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }

                SoldeNiaLogger.Instance.LogEvent(SoldeNiaLogCategory.AppEvent, SoldeNiaLogSeverity.Warning, $"Rayfin {route}: {(int)response.StatusCode}");
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or UriFormatException)
            {
                SoldeNiaLogger.Instance.LogEvent(SoldeNiaLogCategory.AppEvent, SoldeNiaLogSeverity.Warning, $"Rayfin {route}: {ex.Message}");
            }

            return null;
        }

        public class ConnectedUnit
        {
            public int ID { get; set; }
        }
    }
}

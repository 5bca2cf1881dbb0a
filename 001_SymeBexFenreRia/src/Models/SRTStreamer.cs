using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using MPLATFORMLib;
using System.Collections.Generic;
using SoldeNia.Standard.Enum;
using SoldeNia.WPF.Shared.Medialooks;
using SoldeNia.WPF.Shared.Extensions;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using SymeBex.FenreRia.Interfaces;
using System.Text.Json;

namespace SymeBex.FenreRia.Models
{
    public class SRTStreamer : ObservableObject, ISoldeNiaStream, SymeBex.DVR.Models.IEncoder, SymeBex.DVR.Models.ITransport
    {
        private string encoder;
        private bool isInputBWEnabled;
        private bool isOverheadEnabled;
        private bool isStarted;
        private int lossMaxTTL;
        private bool lostConnection;
        private IMPlugins plugin;
        private RelayCommand<int> setLatencyCmd;
        private MWriterClass writer;
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        /// <summary>
        /// One-shot grace period after a post-loss "start". Another "error-abort" within it stops
        /// the timer, so `Connected` is not raised for a short-lived reconnect.
        /// </summary>
        private readonly Timer reconnectedTimer = new Timer(TimeSpan.FromSeconds(12).TotalMilliseconds) { AutoReset = false }; // Some time for reconnection
        /// <summary>
        /// Repeats every 3 s (AutoReset defaults to true) until a "start" event or `StopAsync`
        /// stops it.
        /// </summary>
        private readonly Timer reconnectionTimer = new Timer(TimeSpan.FromSeconds(3).TotalMilliseconds);

        private int audioBitrate = 64;
        private int bitRate = 256;
        private int inputbw = 131072;
        private int latency = 1;
        private int overhead = 25;

        // MPEG4-SP is always available, so it is the base list. H.265 is added
        // only when the machine can encode it.
        [JsonIgnore]
        public IEnumerable<string> Encoders { get; } = new[] { "mpeg4" };

        /// <summary>
        /// Leaves `Encoders` at "mpeg4" only, `encoder` null, and both timers without Elapsed
        /// handlers. A deserialized "n265" passed through `Encoder` therefore becomes "mpeg4".
        /// </summary>
        [JsonConstructor]
        public SRTStreamer()
        {
        }

        // A private ctor with arguments doesn't work for the MVVMLight IoC
        [PreferredConstructor]
        public SRTStreamer(int id)
        {
            // Builds and releases a probe writer each time this constructor runs.
            if (CanEncodeH265())
            {
                Encoders = new[] { "mpeg4", "n265" };
            }

            // Last entry is the most advanced codec available: H.265 where supported,
            // MPEG4-SP otherwise. Assigned directly so no property-changed logic fires.
            encoder = Encoders.Last();

            reconnectionTimer.Elapsed += ReconnectionTimer_Elapsed;
            reconnectedTimer.Elapsed += ReconnectedTimer_Elapsed;
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<string> Error;
        public event EventHandler<bool> IsStartedChanged;
        public event EventHandler<string> Warning;

        public int AudioBitrate { get => audioBitrate; set => Set(ref audioBitrate, value); }
        public int BitRate { get => bitRate; set => Set(ref bitRate, value); }
        /// <summary>
        /// Values not in `Encoders` fall back to the first entry: "n265" on a machine without H.265
        /// becomes "mpeg4".
        /// </summary>
        public string Encoder { get => encoder; set => Set(ref encoder, Encoders.Contains(value) ? value : Encoders.FirstOrDefault()); }
        public int InputBW { get => inputbw; set => Set(ref inputbw, value); }
        public bool IsInputBWEnabled { get => isInputBWEnabled; set => Set(ref isInputBWEnabled, value); }
        public bool IsOverheadEnabled { get => isOverheadEnabled; set => Set(ref isOverheadEnabled, value); }
        public bool IsStarted { get => isStarted; private set { if (Set(ref isStarted, value)) { IsStartedChanged?.Invoke(this, isStarted); } } }
        public int Latency { get => latency; set => Set(ref latency, value); }
        public int LossMaxTTL { get => lossMaxTTL; set => Set(ref lossMaxTTL, value); }
        public int Overhead { get => overhead; set => Set(ref overhead, value); }
        [JsonIgnore]
        public RelayCommand<int> SetLatencyCmd => setLatencyCmd ?? (setLatencyCmd = new RelayCommand<int>(l => { Latency = l; }));
        [JsonIgnore]
        public TransmissionTypes TransmissionType { get; } = TransmissionTypes.SRT;

        public string TypeDescription { get; } = "Deliverable Quality";

        public void PropsGet(string propertyName, out string value)
        {
            // A missing key leaves `value` null.
            properties.TryGetValue(propertyName, out value);
        }

        public void PropsSet(string propertyName, string value)
        {
            properties.Update(propertyName, value);
        }

        /// <summary>
        /// Does not set `IsStarted`; that happens only when the writer raises "start". `StopAsync`
        /// depends on the plugin and writer stored here.
        /// </summary>
        public Task StartAsync(IMPlugins plugin)
        {
            return Task.Run(() =>
            {
                this.plugin = plugin;
                writer = new MWriterClass();

                writer.ConfigSet("format", "mpegts", out var mAttributes);
                writer.ConfigSetValue(mAttributes, "srt", "1", out _);
                writer.ConfigSetValue(mAttributes, "audio stream only", "0", out _);
                writer.ConfigSetValue(mAttributes, "audio", "mpegaudio", out _);
                // `Encoder` is read once here, so changing it later has no effect until the next
                // start builds a new writer.
                writer.ConfigSetValue(mAttributes, "video", Encoder, out _);
                writer.ConfigSetValue(mAttributes, "url", "srt://:9000", out _);

                // Runs after the format config and before starting, so dictionary values are in
                // place when the writer opens.
                ApplyWriterProps();

                // Subscribed before `ObjectStart`, so the first "start" event reaches the handler.
                writer.OnEventSafe += Writer_OnEventSafe;
                writer.ObjectStart(plugin);
            });
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                reconnectionTimer.Stop();
                reconnectedTimer.Stop();
                // A later start is a new stream, not a reconnect after the drop.
                lostConnection = false;

                // Stop is also called from UtilityVM.StopGUI directly, which bypasses
                // FenreRiaService.RemoveSRTStreamerAsync where the handler was removed,
                // so detach here too before any of the error paths below can skip it.
                if (writer != null)
                {
                    writer.OnEventSafe -= Writer_OnEventSafe;
                }

                // Another plugin may still be writing from this encoder when stop is
                // requested; that's not an error and must not tear down the encoder.
                try
                {
                    // Uses the plugin from the last `StartAsync`, so a start must have run before
                    // a stop.
                    this.plugin.ChSend(writer, "stop-req", "1", null);
                }
                catch (COMException)
                {
                    // graph is already stopped
                }

                try
                {
                    writer.ObjectClose();
                }
                catch (COMException)
                {
                    // graph is already closed
                }

                // The field still refers to the released writer, so a new `StartAsync` is needed
                // before this instance can stream again.
                Marshal.ReleaseComObject(writer);

                // Set false whether or not any writer event reported the stop.
                IsStarted = false;
            });
        }

        /// <summary>
        /// Lists the video formats the writer offers under "Auto Select" and reports true when any
        /// of them contains "NVEnc H.265". Any exception gives false, and the probe writer is
        /// released on every path.
        /// </summary>
        private static bool CanEncodeH265()
        {
            string format = null;

            var mWriter = new MWriterClass();
            try
            {
                mWriter.ConfigSet("format", "Auto Select", out _);
                mWriter.ConfigGetCount("format::video", out var countVideo);

                var videoFormats = new List<string>();
                for (var i = 0; i < countVideo; i++)
                {
                    // `format` is passed by ref and overwritten on each index before it is added.
                    mWriter.ConfigGetByIndex("format::video", i, ref format);
                    videoFormats.Add(format);
                }

                if (videoFormats.Any(e => e.Contains("NVEnc H.265")))
                {
                    return true;
                }
            }
            catch
            {
                // No usable encoder list; stay on MPEG4-SP.
            }
            finally
            {
                Marshal.ReleaseComObject(mWriter);
            }

            return false;
        }

        private void ApplyWriterProps()
        {
            foreach (var property in properties)
            {
                // Keys starting with "soldenia:" belong to the app and are never passed to the
                // writer.
                if (!property.Key.StartsWith("soldenia:", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The prefix test ignores case, so a reserved key written in upper case is
                    // skipped as well.
                    writer.PropsSet(property.Key, property.Value);
                }
            }
        }

        private void ReconnectedTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Reached only 12 s after a post-loss "start" with no "error-abort" in between; it
            // clears the loss flag and reports the connection.
            lostConnection = false;
            IsStarted = true;
            Connected?.Invoke(this, EventArgs.Empty);
        }

        private void ReconnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Restarts the existing writer with the stored plugin. This runs on a timer thread
            // every 3 s while retries are active.
            writer.ObjectStart(plugin);
        }

        private void Writer_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            // Marks the loss and cancels any pending grace timer, then reports `Disconnected` and
            // begins the 3 s restart attempts.
            if (bsEventName == "error-abort")
            {
                lostConnection = true;
                reconnectedTimer.Stop();
                IsStarted = false;
                Disconnected?.Invoke(this, EventArgs.Empty);
                reconnectionTimer.Start();
            }

            // Writer start event
            if (bsEventName == "start")
            {
                // The first "start" after `StartAsync` reports `Connected` at once. A "start"
                // after a loss waits out the 12 s grace timer instead.
                if (lostConnection)
                {
                    reconnectedTimer.Start();
                }
                else
                {
                    IsStarted = true;
                    Connected?.Invoke(this, EventArgs.Empty);
                }
                // Any successful start ends the restart attempts.
                reconnectionTimer.Stop();
            }

            // The COM event object is released after every event.
            pEventObject.ReleaseComObj();
        }
    }
}

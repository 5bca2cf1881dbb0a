using MPLATFORMLib;
using SoldeNia.Standard.Enum;
using SoldeNia.WPF;
using SoldeNia.WPF.Shared.Medialooks;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public partial class MPLink : MFileClass, IFileClass, IPreviewInput, IStreamInput, IAudioInput
    {
        /// <summary>
        /// Handed out by `GetMObject` and reused across starts; each start reconfigures this same
        /// instance and points it at the newest reader name.
        /// </summary>
        private readonly MLiveClass liveClass = new();
        /// <summary>
        /// Lets only one start or stop run at a time, so a stop cannot close the graph in the
        /// middle of a start. Cancellation is requested outside it and is seen at the start's next
        /// token check.
        /// </summary>
        private readonly SemaphoreSlim lifecycleSemaphore = new(1, 1);
        /// <summary>
        /// Replaced on every `StartAsync`, so `CancelStartAsync` always targets the most recent
        /// start.
        /// </summary>
        private CancellationTokenSource tokenSource = new();
        private bool isEventHandlerAttached;
        /// <summary>
        /// Null until the first start completes or the first close runs.
        /// </summary>
        private bool? isStarted;

        /// <summary>
        /// Truncated to whole milliseconds for no_signal.max_wait_msec: the default 2 s gives
        /// "2000".
        /// </summary>
        public TimeSpan NoSignalMaxWait { get; set; } = TimeSpan.FromSeconds(2);

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler HardReset;
        public event EventHandler<bool?> IsStartedChanged;
        public event Func<Task> Stopping;
        public event EventHandler<Size> ResolutionChanged;

        public bool HasSignal { get; private set; }

        public bool? IsStarted
        {
            get => isStarted;
            set
            {
                // Equal values return early, so closing an already-closed link raises no second
                // false notification.
                if (isStarted == value) return;
                isStarted = value;
                IsStartedChanged?.Invoke(this, isStarted);
            }
        }

        public string Parameters { get; private set; }
        public TransmissionTypes TransmissionType { get; } = TransmissionTypes.SRT;

        public MPLink()
        {
            AttachEventHandler();
        }

        public string GetAddress()
        {
            FileNameGet(out var url);
            return url;
        }

        public double GetBuffer()
        {
            // A missing or non-numeric value leaves `bufferSize` at 0; parsing uses the current
            // culture.
            double.TryParse(PropsGet("file::buffer.video"), out var bufferSize);
            return bufferSize;
        }

        /// <summary>
        /// Iterator, so all four probes run on the first enumeration step. Yields at most one
        /// Nvidia entry, then at most one QuickSync entry, and always ends with "CPU". H.265
        /// without H.264 adds no entry. Example: Nvidia decodes both, QuickSync only H.264 gives
        /// "Nvidia", "QuickSync (H264 only)", "CPU".
        /// </summary>
        public IEnumerable<string> GetFilteredDecoders()
        {
            var canNvidiaDecodeH264 = DecoderHelper.CanNvidiaDecodeH264();
            var canNvidiaDecodeH265 = DecoderHelper.CanNvidiaDecodeH265();
            var canQuicksyncDecodeH264 = DecoderHelper.CanQuicksyncDecodeH264();
            var canQuicksyncDecodeH265 = DecoderHelper.CanQuicksyncDecodeH265();

            if (canNvidiaDecodeH264 && canNvidiaDecodeH265)
            {
                yield return "Nvidia";
            }
            else if (canNvidiaDecodeH264)
            {
                yield return "Nvidia (H264 only)";
            }

            if (canQuicksyncDecodeH264 && canQuicksyncDecodeH265)
            {
                yield return "QuickSync";
            }
            else if (canQuicksyncDecodeH264)
            {
                yield return "QuickSync (H264 only)";
            }

            yield return "CPU";
        }

        public MFrame GetFrame()
        {
            ObjectFrameGet(out var frame, string.Empty);
            return frame;
        }

        public IMObject GetMObject()
        {
            return liveClass;
        }

        public string GetName()
        {
            ObjectNameGet(out var name);
            return name;
        }

        public Size GetResolution()
        {
            // Reads the reader's input format, not the output of `liveClass`.
            FormatVideoGet(eMFormatType.eMFT_Input, out var videoFormat, out _, out _);
            return new Size(videoFormat.nWidth, videoFormat.nHeight);
        }

        public void LockResolution(Size resolution)
        {
        }

        /// <summary>
        /// Wraps the base out-parameter overload. A property the reader lacks comes back as
        /// whatever that overload writes.
        /// </summary>
        public string PropsGet(string propertyName)
        {
            PropsGet(propertyName, out var value);
            return value;
        }

        public void SetAudioDevice(string audioDevice, int gain)
        {
            liveClass?.SetAudioDevice(audioDevice, gain);
        }

        public void SetAudioGain(int gain)
        {
            liveClass?.SetAudioGain(gain);
        }

        public Task StartAsync(string address)
        {
            return StartAsync(address, string.Empty);
        }

        /// <summary>
        /// The source is stored before waiting on the semaphore, so a cancel issued while this
        /// start waits behind a running stop already reaches it.
        /// </summary>
        public async Task StartAsync(string address, string properties)
        {
            // Not disposed here, so CancelStartAsync can still cancel it after the start finished.
            var source = new CancellationTokenSource();
            tokenSource = source;
            await lifecycleSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                await Task.Run(() =>
                {
                    // The same GUID names the reader and forms the device address of `liveClass`
                    // below, so each start publishes under a new name.
                    var fileID = Guid.NewGuid().ToString();
                    var newProperties = EnableExternalDecoderProcess(properties);
                    // Stores the rewritten string with external_process=true, not the caller's
                    // original.
                    Parameters = newProperties;

                    // Returning at a cancellation check leaves whatever was opened so far;
                    // `CancelStartAsync` follows with `StopAsync`, which closes it once this start
                    // releases the semaphore.
                    if (source.Token.IsCancellationRequested) return;

                    AttachEventHandler();

                    try
                    {
                        if (source.Token.IsCancellationRequested) return;

                        ObjectNameSet(fileID);
                        FileNameSet(address, newProperties);
                        FilePlayStart();

                        if (source.Token.IsCancellationRequested) return;

                        // Set on the reader after playback starts and before the live input
                        // attaches.
                        PropsSet("network.buffer_min", "5");
                        // Smoothing works by cloning the previous frame, so the reader's own
                        // no-signal handling is turned off; otherwise the fill would not happen.
                        liveClass.PropsSet("object::stabilize_fps", "true");
                        liveClass.PropsSet("object::no_signal.enabled", "false");
                        liveClass.PropsSet("object::no_signal.max_wait_msec", ((int)NoSignalMaxWait.TotalMilliseconds).ToString());

                        liveClass.DeviceSet("mplink", "mp://" + fileID, string.Empty);
                        liveClass.ObjectStart(null);

                        if (source.Token.IsCancellationRequested) return;

                        // Only reached when every step succeeded and no cancellation was seen, so
                        // a cancelled start never reports true.
                        IsStarted = true;
                    }
                    catch (Exception)
                    {
                        // Closes the partly built graph and sets `IsStarted` to false before the
                        // exception reaches the awaiting caller; the outer finally still releases
                        // the semaphore.
                        CloseMediaGraph();
                        throw;
                    }
                }).ConfigureAwait(false);
            }
            finally
            {
                lifecycleSemaphore.Release();
            }
        }

        /// <summary>
        /// Stops this link. Always runs the full teardown and closes the media graph on
        /// every path, including when stopping consumers throws, so the graph is never
        /// left open.
        /// </summary>
        public async Task StopAsync()
        {
            await lifecycleSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                DetachEventHandler();

                try
                {
                    // Consumers stop while the graph is still open. A throwing handler skips the
                    // remaining handlers, but the finally below still closes the graph and the
                    // error then propagates.
                    await StopConsumersAsync().ConfigureAwait(false);
                }
                finally
                {
                    await Task.Run(CloseMediaGraph).ConfigureAwait(false);
                }
            }
            finally
            {
                lifecycleSemaphore.Release();
            }
        }

        public async Task CancelStartAsync()
        {
            if (tokenSource == null) return;

            // Cancels first so an in-flight start bails out at its next check. `StopAsync` then
            // waits for that start to release the semaphore before closing.
            await tokenSource.CancelAsync();
            await StopAsync();
        }

        // Any existing external_process setting is dropped; the flag is always forced
        // to true and placed last.
        private static string EnableExternalDecoderProcess(string properties)
        {
            var parameters = new List<string>();

            if (!string.IsNullOrWhiteSpace(properties))
            {
                // Splits on spaces and drops empty pieces, so runs of spaces collapse. The prefix
                // test ignores case. Example: "latency=200  External_Process=false" becomes
                // "latency=200 external_process=true"; null or blank input gives
                // "external_process=true".
                foreach (var parameter in properties.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!parameter.StartsWith("external_process=", StringComparison.OrdinalIgnoreCase))
                    {
                        parameters.Add(parameter);
                    }
                }
            }

            parameters.Add("external_process=true");

            return string.Join(" ", parameters);
        }

        private void CloseMediaGraph()
        {
            DetachEventHandler();
            // The live input that reads the reader's stream is closed before the reader. Both
            // closes swallow `COMException`, so this runs safely both after a failed start and
            // during a stop.
            TryCloseLiveInput();
            TryCloseFileInput();
            IsStarted = false;
        }

        private async Task StopConsumersAsync()
        {
            if (Stopping == null) return;

            // Each handler is awaited one at a time in subscription order. Invoking the multicast
            // delegate directly would return only the last handler's task.
            var handlers = Stopping.GetInvocationList();

            foreach (Func<Task> handler in handlers)
            {
                await handler().ConfigureAwait(false);
            }
        }

        private void TryCloseFileInput()
        {
            try
            {
                ObjectClose();
            }
            catch (COMException)
            {
                // graph is already closed
            }
        }

        private void TryCloseLiveInput()
        {
            try
            {
                liveClass.ObjectClose();
            }
            catch (COMException)
            {
                // graph is already closed
            }
        }

        private void SoldeNiaFileClass_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            switch (bsEventName)
            {
                // "start" and "connect" with param "true" both raise `Connected`. A "connect" with
                // any other param raises `Disconnected`, and all other events are ignored.
                case "start":
                    Connected?.Invoke(this, EventArgs.Empty);
                    break;
                case "connect" when bsEventParam == "true":
                    Connected?.Invoke(this, EventArgs.Empty);
                    break;
                case "connect":
                    Disconnected?.Invoke(this, EventArgs.Empty);
                    break;
            }

            // The COM event object is released after every event, handled or not.
            pEventObject.ReleaseComObj();
        }
    }
}

using MPLATFORMLib;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    /// <summary>
    /// Attaches a live input to a stream an mplink source has already published by
    /// name ("mp://" + sourceName). The input clones the last frame while the source
    /// has no signal, so consumers keep receiving a continuous feed, and it
    /// re-attaches whenever the source reconnects.
    /// </summary>
    public class StabilizedLiveInput : IAsyncDisposable
    {
        private readonly Action<string> log;
        private readonly IStreamInput source;
        private readonly string sourceName;
        private bool isStarted;
        private readonly SemaphoreSlim lifecycleSemaphore = new(1, 1);
        private readonly MLiveClass liveClass = new();

        /// <summary>
        /// sourceName must be the object name the source published; an empty name throws because
        /// there is no stream to attach to.
        /// </summary>
        public StabilizedLiveInput(IStreamInput source, string sourceName, TimeSpan noSignalMaxWait, Action<string> log = null)
        {
            this.source = source ?? throw new ArgumentNullException(nameof(source));

            if (string.IsNullOrEmpty(sourceName))
            {
                throw new ArgumentException("Source must have a stable mp:// name.", nameof(sourceName));
            }

            this.sourceName = sourceName;
            NoSignalMaxWait = noSignalMaxWait;
            this.log = log ?? (_ => { });
            // Subscribed here, so a reconnect that comes before the start is ignored by the
            // isStarted check; StartAsync subscribes again after a stop removed it.
            this.source.Connected += Source_Connected;
        }

        public TimeSpan NoSignalMaxWait { get; }

        public async Task StartAsync()
        {
            await lifecycleSemaphore.WaitAsync().ConfigureAwait(false);

            try
            {
                await Task.Run(Attach).ConfigureAwait(false);
                // Set only after a successful attach; a throwing attach leaves the input stopped.
                isStarted = true;
                // Removed first so the constructor's subscription is not doubled.
                source.Connected -= Source_Connected;
                source.Connected += Source_Connected;
            }
            finally
            {
                lifecycleSemaphore.Release();
            }
        }

        public async Task StopAsync()
        {
            await lifecycleSemaphore.WaitAsync().ConfigureAwait(false);

            try
            {
                isStarted = false;
                // Unsubscribed under the semaphore so a reattach in progress finishes before the
                // close.
                source.Connected -= Source_Connected;

                await Task.Run(() =>
                {
                    try
                    {
                        liveClass.ObjectClose();
                    }
                    catch (COMException)
                    {
                        // graph is already closed
                    }
                }).ConfigureAwait(false);
            }
            finally
            {
                lifecycleSemaphore.Release();
            }
        }

        public async ValueTask DisposeAsync()
        {
            await StopAsync().ConfigureAwait(false);
        }

        public IMObject GetMObject()
        {
            return liveClass;
        }

        private void Attach()
        {
            // stabilize_fps clones the last frame so the output keeps a continuous
            // frame rate while the source has no signal; the input's own no-signal
            // handling is turned off so the fill can happen.
            liveClass.PropsSet("object::stabilize_fps", "true");
            liveClass.PropsSet("object::no_signal.enabled", "false");
            // Same settings as MPLink uses, so both fill gaps the same way.
            liveClass.PropsSet("object::no_signal.max_wait_msec", ((int)NoSignalMaxWait.TotalMilliseconds).ToString());

            liveClass.DeviceSet("mplink", "mp://" + sourceName, string.Empty);
            liveClass.ObjectStart(null);

            log($"attached to mp://{sourceName}, no_signal.max_wait_msec={(int)NoSignalMaxWait.TotalMilliseconds}");
        }

        private void Source_Connected(object sender, EventArgs e)
        {
            // Returning to the source graph (when network comes back) disconnected our
            // device link; reattach so we resume pulling from it.
            _ = Task.Run(async () =>
            {
                await lifecycleSemaphore.WaitAsync().ConfigureAwait(false);

                try
                {
                    // A stop that ran first wins; a queued reattach does nothing after it.
                    if (!isStarted)
                    {
                        return;
                    }

                    log("source reconnected, re-attaching");
                    Attach();
                }
                catch (COMException ex)
                {
                    // Only COM failures are logged; any other exception ends the fire-and-forget
                    // task unobserved.
                    log($"re-attach failed: {ex.Message}");
                }
                finally
                {
                    lifecycleSemaphore.Release();
                }
            });
        }
    }
}

/*
 * Runs ONVIF discovery rounds back to back. It raises `CameraFound` per device reply and
 * `SearchComplete` whenever a round ends, is cancelled or fails. A finished round immediately
 * starts the next one. Cancellation through `Stop` and other errors end the loop, and other errors
 * are also written to the event log.
 */
using OnvifDiscovery;
using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.WPF.Shared.EventLogs;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class OnvifCameraFinder : IOnvifCameraFinder
    {
        /// <summary>
        /// Passed to `DiscoverAsync` as the length of one round.
        /// </summary>
        private const int TickTime = 10; // seconds

        private readonly Discovery discovery = new Discovery();
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private CancellationToken cancellationToken;

        public event EventHandler<IOnvifCamera> CameraFound;
        public event EventHandler SearchComplete;

        public void Start() => _ = StartAsync();

        // If there's more than one camera discovery running at the same time we won't get any replies
        public async Task StartAsync()
        {
            Console.WriteLine("Starting ONVIF camera discovery...");
            // Each round first cancels any round still running and resets the source, then takes a
            // fresh token.
            Stop();
            cancellationToken = cancellationTokenSource.Token;

            try
            {
                await foreach (var device in discovery.DiscoverAsync(TickTime, cancellationToken))
                {
                    if (device == null) continue;

                    // "%20" in the model is turned into a space: Mfr "Maker" with Model "Dome%202"
                    // gives "Maker Dome 2".
                    var cameraName = $"{device.Mfr} {device.Model.Replace("%20", " ")}";
                    CameraFound?.Invoke(this, new OnvifCamera(cameraName, device.Address));
                }

                SearchComplete?.Invoke(this, EventArgs.Empty);
                // Not awaited, so the next round runs on its own and this call returns.
                _ = StartAsync();
            }
            catch (OperationCanceledException)
            {
                // A stopped search still reports completion but does not start another round.
                SearchComplete?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                SearchComplete?.Invoke(this, EventArgs.Empty);
                EventLogService.WriteEntry("OnvifCameraFinder", $"{ex}", EventLogEntryType.Warning, 1);
            }
        }

        // Cancel first so any in-flight discovery unwinds, then reset the source so a
        // later StartAsync starts from a clean state.
        public void Stop()
        {
            cancellationTokenSource.Cancel();
            if (!cancellationTokenSource.TryReset())
            {
                cancellationTokenSource = new CancellationTokenSource();
            }
        }
    }
}

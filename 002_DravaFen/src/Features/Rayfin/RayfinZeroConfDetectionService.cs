/*
 * Finds cameras on the network by browsing for RTSP services through zero-configuration discovery,
 * and keeps Cameras, an observable list, in step with the Rayfin cameras found. Start runs
 * searches one after another on a pool thread until Stop cancels them. Each search updates the
 * list's contents by IP address on the dispatcher.
 */
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Shared.Dispatch;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinZeroConfDetectionService
    {
        /// <summary>
        /// Cameras announce their RTSP video; a search listens this long for the answers.
        /// </summary>
        private const string ServiceType = "_rtsp._tcp";

        private static readonly TimeSpan ListenTime = TimeSpan.FromSeconds(2);

        private readonly IZeroConfDetector detector;

        private readonly IDispatcher dispatcher;

        /// <summary>
        /// The services from the last search whose names lack "rayfin"; each search replaces this
        /// list.
        /// </summary>
        private List<CameraInfo> rejects;

        public ObservableCollection<CameraInfo> Cameras { get; }

        private CancellationTokenSource searching;

        public RayfinZeroConfDetectionService(IZeroConfDetector detector, IDispatcher dispatcher)
        {
            this.detector = detector;
            this.dispatcher = dispatcher;
            rejects = new List<CameraInfo>();
            Cameras = new ObservableCollection<CameraInfo>();
        }

        /// <summary>
        /// Searches again and again until stopped.
        /// </summary>
        public void Start()
        {
            // Cancels a loop that an earlier Start began; that loop ends after the search it is
            // in.
            Stop();
            CancellationToken token = (searching = new CancellationTokenSource()).Token;
            Task.Run(() =>
            {
                RefreshCameras();
                while (!token.IsCancellationRequested)
                {
                    RefreshCamerasAgain();
                }
            });
        }

        public void Stop()
        {
            searching?.Cancel();
        }

        private void RefreshCameras()
        {
            FindEthernetCameras();
        }

        private void RefreshCamerasAgain()
        {
            FindEthernetCameras();
        }

        /// <summary>
        /// One search: the Rayfin cameras that answered are shown, the other services set aside; a search that
        /// ends after Stop shows nothing.
        /// </summary>
        private void FindEthernetCameras()
        {
            // Waits on the browse synchronously, which holds the pool thread until the detector
            // returns.
            IReadOnlyList<CameraInfo> found = detector.BrowseAsync(ServiceType, ListenTime).GetAwaiter().GetResult();
            if (searching.IsCancellationRequested)
            {
                return;
            }

            // The match ignores case: a service named "RAYFIN-2" is kept, and one named "Printer"
            // is set aside.
            var cameras = found.Where(c => c.Name.Contains("rayfin", StringComparison.OrdinalIgnoreCase)).ToList();
            rejects = found.Except(cameras).ToList();
            dispatcher.Invoke(() =>
            {
                // ToList copies the entries to remove before Remove changes Cameras. Cameras are
                // matched by IP address only.
                foreach (CameraInfo gone in Cameras.Where(c => !cameras.Any(f => f.IPAddress == c.IPAddress)).ToList())
                {
                    Cameras.Remove(gone);
                }

                // Where runs lazily over Cameras as that list grows, so of two found entries with
                // the same address only the first is added.
                foreach (CameraInfo camera in cameras.Where(f => !Cameras.Any(c => c.IPAddress == f.IPAddress)))
                {
                    Cameras.Add(camera);
                }
            });
        }
    }
}

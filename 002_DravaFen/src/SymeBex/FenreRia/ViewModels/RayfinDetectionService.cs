/*
 * Keeps one observable list of the cameras found by two searches, an ONVIF finder and a zero-conf
 * detector. Each search fills its own list under a shared lock. UpdateCameras then merges the two
 * lists, ONVIF first and each IP address once, and brings Cameras in line on the dispatcher. An
 * ONVIF round that ends drops the cameras that did not answer, unless paused, and sets
 * IsConnected. A new ROM notice marks every listed camera as having an update.
 */
using System.Net.NetworkInformation;
using System.Web;
using System.Xml.XPath;

using CommunityToolkit.Mvvm.ComponentModel;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.Core.Desktop.Interfaces;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using DravaFen.Features.Rayfin;
using SymeBex.FenreRia.Models;

namespace SymeBex.FenreRia.ViewModels;

public class RayfinDetectionService : GalaSoft.MvvmLight.ObservableObject
{
        readonly SoldeNia.Core.Desktop.Interfaces.IOnvifCameraFinder cameraFinder;
        readonly IDispatcher dispatcher;
        readonly List<RayfinCameraControlVM> onvifCameras;
        readonly RayfinRentalAssets rentalAssets;
        readonly RayfinRomService romService;
        readonly SymeBex.FenreRia.Interfaces.IRTSPGrabber rtspGrabber;
        readonly IList<SoldeNia.Core.Desktop.Interfaces.IOnvifCamera> foundThisRound;
        readonly RayfinZeroConfDetectionService zcDetector;
        /// <summary>
        /// Static, so one lock serves every instance of the service.
        /// </summary>
        readonly static object Sync = new();
        /// <summary>
        /// Null until the first ONVIF round completes; after that, true when either list holds a
        /// camera.
        /// </summary>
        bool? isConnected;
        List<RayfinCameraControlVM> zeroConfCameras;

    public bool? IsConnected => isConnected;

    public ObservableCollection<RayfinCameraControlVM> Cameras { get; }

    /// <summary>
    /// While paused, a search round that ends removes no camera.
    /// </summary>
    bool isPaused;

    public RayfinDetectionService(SoldeNia.Core.Desktop.Interfaces.IOnvifCameraFinder cameraFinder, IDispatcher dispatcher, RayfinRentalAssets rentalAssets, RayfinRomService romService, SymeBex.FenreRia.Interfaces.IRTSPGrabber rtspGrabber, RayfinZeroConfDetectionService zcDetector)
    {
        this.cameraFinder = cameraFinder;
        this.dispatcher = dispatcher;
        this.rentalAssets = rentalAssets;
        this.romService = romService;
        this.rtspGrabber = rtspGrabber;
        this.zcDetector = zcDetector;
        onvifCameras = new List<RayfinCameraControlVM>();
        foundThisRound = new List<SoldeNia.Core.Desktop.Interfaces.IOnvifCamera>();
        zeroConfCameras = new List<RayfinCameraControlVM>();
        Cameras = new ObservableCollection<RayfinCameraControlVM>();
        cameraFinder.CameraFound += CameraFinder_CameraFound;
        cameraFinder.SearchComplete += CameraFinder_SearchComplete;
        zcDetector.Cameras.CollectionChanged += ZcDetector_CamerasChanged;
        // Cameras made after this notice read romService.IsUpdateAvailable in Create instead.
        romService.NewRomAvailable += (s, version) => dispatcher.Invoke(() =>
        {
            foreach (RayfinCameraControlVM camera in Cameras)
            {
                camera.SetIsUpdateAvailable(true);
            }
        });
    }

    /// <summary>
    /// Stops searching; the cameras found stay listed until Resume.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
        cameraFinder.Stop();
        zcDetector.Stop();
    }

    public void Resume()
    {
        isPaused = false;
        cameraFinder.Start();
        zcDetector.Start();
    }

    /// <summary>
    /// Stops searching for good.
    /// </summary>
    public void Cancel()
    {
        // SearchComplete stays subscribed. Pause sets isPaused, so a round that still ends removes
        // nothing.
        cameraFinder.CameraFound -= CameraFinder_CameraFound;
        zcDetector.Cameras.CollectionChanged -= ZcDetector_CamerasChanged;
        Pause();
    }

    private void CameraFinder_CameraFound(object sender, SoldeNia.Core.Desktop.Interfaces.IOnvifCamera camera)
    {
        lock (Sync)
        {
            foundThisRound.Add(camera);
            // Keyed by IP address: a second report of an address keeps the first view model and
            // its name, though foundThisRound records every report.
            if (!onvifCameras.Any(c => c.Camera.IPAddress == camera.IPAddress))
            {
                onvifCameras.Add(Create(camera.CameraName, camera.IPAddress));
            }
        }

        UpdateCameras();
    }

    /// <summary>
    /// A finished round leaves listed only the cameras that answered in it.
    /// </summary>
    private void CameraFinder_SearchComplete(object sender, EventArgs e)
    {
        lock (Sync)
        {
            if (!isPaused)
            {
                onvifCameras.RemoveAll(c => !foundThisRound.Any(t => t.IPAddress == c.Camera.IPAddress));
            }

            foundThisRound.Clear();
            isConnected = onvifCameras.Count + zeroConfCameras.Count > 0;
        }

        UpdateCameras();
        RaisePropertyChanged(nameof(IsConnected));
    }

    private void ZcDetector_CamerasChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        lock (Sync)
        {
            // Rebuilt from the detector's list in its order, reusing the view model already held
            // for an address, so a known camera keeps its object and state.
            zeroConfCameras = zcDetector.Cameras.Select(c => zeroConfCameras.FirstOrDefault(z => z.Camera.IPAddress == c.IPAddress) ?? Create(c.Name, c.IPAddress)).ToList();
        }

        UpdateCameras();
    }

    private RayfinCameraControlVM Create(string name, string ipAddress)
    {
        var camera = new RayfinCamera(name, ipAddress, romService.IsUpdateAvailable);
        // The rental flag is set from the camera's serial number before the camera is wrapped.
        camera.IsRentalAsset = rentalAssets.IsRentalAsset(camera.SerialNumber);
        return new RayfinCameraControlVM(camera, rtspGrabber);
    }

    /// <summary>
    /// Shows the cameras of both searches, each address once.
    /// </summary>
    private void UpdateCameras()
    {
        List<RayfinCameraControlVM> found;
        lock (Sync)
        {
            // Where both lists share an address, the ONVIF view model wins and the zero-conf one
            // is left out.
            found = onvifCameras.Concat(zeroConfCameras.Where(z => !onvifCameras.Any(o => o.Camera.IPAddress == z.Camera.IPAddress))).ToList();
        }

        // The lock is released first, so the wait on the UI thread happens without holding Sync.
        dispatcher.Invoke(() =>
        {
            // Removals run before additions, and the ToList copies let Cameras change while the
            // loop runs.
            foreach (RayfinCameraControlVM gone in Cameras.Except(found).ToList())
            {
                Cameras.Remove(gone);
            }

            foreach (RayfinCameraControlVM camera in found.Except(Cameras).ToList())
            {
                // New cameras are appended, so the list keeps the order in which cameras first
                // appear, not a sorted order.
                Cameras.Add(camera);
            }
        });
    }
}

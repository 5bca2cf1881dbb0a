using System.Net.NetworkInformation;
using System.Web;
using System.Xml.XPath;

using CommunityToolkit.Mvvm.ComponentModel;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.Core.Desktop.Interfaces;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using DravaFen.Features.Rayfin;

namespace SymeBex.FenreRia.ViewModels;

public class RayfinDetectionService : GalaSoft.MvvmLight.ObservableObject
{
        readonly SoldeNia.Core.Desktop.Interfaces.IOnvifCameraFinder cameraFinder;
        readonly IDispatcher dispatcher;
        readonly List<RayfinCameraControlVM> onvifCameras;
        readonly RayfinRentalAssets rentalAssets;
        readonly RayfinRomService romService;
        readonly SymeBex.FenreRia.Interfaces.IRTSPGrabber rtspGrabber;
        readonly IList<SoldeNia.Core.Desktop.Interfaces.IOnvifCamera> tempCameras;
        readonly RayfinZeroConfDetectionService zcDetector;
        /// <summary>
        /// Static, so one lock object is shared by every instance.
        /// </summary>
        readonly static object Sync = new();
        /// <summary>
        /// Nullable, so null is a third state besides true and false. IsConnected passes it through
        /// unchanged.
        /// </summary>
        bool? isConnected;
        /// <summary>
        /// Not readonly, so the whole list can be replaced, unlike onvifCameras.
        /// </summary>
        List<RayfinCameraControlVM> zeroConfCameras;

    public bool? IsConnected => isConnected;

    /// <summary>
    /// Get-only, so the collection instance stays fixed and only its contents change.
    /// </summary>
    public ObservableCollection<RayfinCameraControlVM> Cameras { get; }
}

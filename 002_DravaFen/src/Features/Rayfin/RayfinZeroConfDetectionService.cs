using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Shared.Dispatch;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinZeroConfDetectionService
    {
        private readonly IZeroConfDetector detector;

        private readonly IDispatcher dispatcher;

        /// <summary>
        /// Cameras set aside during discovery, kept apart from the shown Cameras list.
        /// </summary>
        private List<CameraInfo> rejects;

        /// <summary>
        /// This is an observable collection bound to the view, so changes to it go through the
        /// dispatcher.
        /// </summary>
        public ObservableCollection<CameraInfo> Cameras { get; }

        private void RefreshCameras()
        {
            FindEthernetCameras();
        }

        private void RefreshCamerasAgain()
        {
            FindEthernetCameras();
        }

        private void FindEthernetCameras()
        {
            throw new NotImplementedException("gap: issue 13");
        }
    }
}

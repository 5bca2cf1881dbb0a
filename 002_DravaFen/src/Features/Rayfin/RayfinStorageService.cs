using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.Input;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using SymeBex.Overlay.ViewModels;
using SymeBex.FenreRia.Services;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// User facing class that determines if the rayfin is set to internal or external storage
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RayfinStorageService : ObservableObject, ISetting, IId
    {
        private readonly InputMonitorService inputMonitorService;

        private readonly SoldeNiaOverlayVM overlay;

        private readonly DravaFen.Features.Stills.PictureSourceSelectionService pictureSourceSelectionService;

        private readonly RayfinFileService rayfinFileService;

        private readonly RecordingSelectionService recordingSelectionService;

        private readonly RestHelper restHelper;

        /// <summary>
        /// Counts failed status checks made by statusCheckTimer while the storage mode is watched.
        /// </summary>
        private int failedPings;

        private bool isInternal;

        /// <summary>
        /// The last known camera address, kept so a change of address can be detected.
        /// </summary>
        private string previousAddress;

        private RelayCommand<bool> setStorageCmd;

        private Timer statusCheckTimer;

        /// <summary>
        /// The storage mode before the latest change, kept so the change can be told apart from the
        /// current state.
        /// </summary>
        private bool wasInternal;

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private RayfinStorageService()
        {
        }

        /// <summary>
        /// Watches the camera from the start; stills and recordings stay topside until the camera's storage is set.
        /// </summary>
        public RayfinStorageService(RestHelper restHelper, RayfinFileService rayfinFileService, DravaFen.Features.Stills.PictureSourceSelectionService pictureSourceSelectionService, RecordingSelectionService recordingSelectionService)
        {
            this.restHelper = restHelper;
            this.rayfinFileService = rayfinFileService;
            this.pictureSourceSelectionService = pictureSourceSelectionService;
            this.recordingSelectionService = recordingSelectionService;
            SetStorageCmd = new RelayCommand<bool>(SetStorage);
            statusCheckTimer = new Timer(1000) { AutoReset = false };
            statusCheckTimer.Elapsed += async (s, e) => await CheckStatusAsync();
            statusCheckTimer.Start();
        }

        public bool IsInternal => isInternal;

        /// <summary>
        /// Identifies this setting record when it is stored.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public RelayCommand<bool> SetStorageCmd { get; }

        /// <summary>
        /// Stills and recordings go to the camera's storage, or topside.
        /// </summary>
        private void SetStorage(bool isInternal)
        {
            Set(ref this.isInternal, isInternal, nameof(IsInternal));
            pictureSourceSelectionService.SelectedPictureTakerName = isInternal ? nameof(RayfinInternalStillService) : nameof(RayfinStillService);
            recordingSelectionService.UseRayfin = isInternal;
        }

        /// <summary>
        /// Asks after the camera every second. A camera lost for three asks takes the storage topside until it
        /// answers again; a camera at a new address has its file name templates read.
        /// </summary>
        private async Task CheckStatusAsync()
        {
            if (await restHelper.PingAsync())
            {
                failedPings = 0;
                if (wasInternal)
                {
                    wasInternal = false;
                    SetStorage(true);
                }

                if (restHelper.IPAddress != previousAddress && await rayfinFileService.RefreshAsync())
                {
                    previousAddress = restHelper.IPAddress;
                }
            }
            else if (++failedPings == 3 && isInternal)
            {
                wasInternal = true;
                SetStorage(false);
            }

            statusCheckTimer.Start();
        }
    }
}

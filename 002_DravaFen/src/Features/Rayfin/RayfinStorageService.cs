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

        public bool IsInternal => isInternal;

        /// <summary>
        /// Identifies this setting record when it is stored.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public RelayCommand<bool> SetStorageCmd { get; }
    }
}

namespace DravaFen.ViewModels {
    using System.Windows;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using SoldeNia.WPF.Infrastructure.Settings;
    using DravaFen.Services;
    using System.Text.Json.Serialization;
    using SoldeNia.WPF.Shared.Abstractions;
    using System.Collections.Generic;
    using DravaFen.Features.Grid;
    using SoldeNia.WPF.Shared.Dispatch;
    using SymeBex.FenreRia.ViewModels;
    using DravaFen.Features.Recording;
    using SymeBex.DVR.Features.Encoding;
    using System.Reflection;
    using SoldeNia.WPF.Features.DataDefinition;
    using SoldeNia.Core.Features.Identity;
    using SoldeNia.WPF.Shared.Unsorted;

    /// <summary>
    /// Provides settings globally available to PriraBex.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public partial class GlobalSettingsVM : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// Injected collaborators are readonly and fixed for the lifetime of these settings.
        /// </summary>
        private readonly IDispatcher dispatcher;
        private readonly GridVM gridVM;
        private readonly SoldeNiaWriter[] inspectorSRTOutputs;
        /// <summary>
        /// Channel count is fixed at construction; the per-channel arrays below are sized to match
        /// it.
        /// </summary>
        private readonly int numberOfChannels;
        private readonly IEnumerable<PresentationInputVM> presentationInputs;
        private readonly PreviewVM[] previewVMs;
        private readonly SoldeNiaRecorder[] recorders;
        private readonly IEnumerable<SoldeNiaMultiStreamingVM> streamingVMs;

        /// <summary>
        /// The backing fields below are the persisted values; the public getters expose them
        /// read-only, so changes go through methods or commands.
        /// </summary>
        private bool downscaleInspectorOutput;
        private bool ignoreAccessCode;
        private bool isAutoAlign;
        private bool isGridLayout;
        private bool isSoftwareFallbackEnabled;
        /// <summary>
        /// Nullable so that "not set" can be told apart from an explicit true or false.
        /// </summary>
        private bool? rayfinBrowseContentsWeb;
        private bool restartOnFailure;
        private bool showBlackboxButton;
        private bool showDataOutput;
        private bool showEdgeButton;
        private bool showEventingInPriority;
        private bool showFullscreenButton;
        private bool showImageEnhanceButton;
        private bool showMustStreamMessage;
        private bool showRayfinControls;
        private bool showRecordingButton;
        private bool showRtspParameters;
        private bool showStillsButton;
        private bool showStreamButton;
        private bool streamOnOpen;

        /// <summary>
        /// These fields are declared next to the get-only command properties, which are assigned
        /// separately from them.
        /// </summary>
        private RelayCommand toGridModeCmd;
        private RelayCommand toPriorityModeCmd;

        /// <summary>
        /// Indicates whether the RayFin UI is available to the user.
        /// </summary>
        public bool ShowRayfinControls => this.showRayfinControls;

        /// <summary>
        /// Indicates whether the layout is grid (true) or priority (false).
        /// </summary>
        public bool IsGridLayout => this.isGridLayout;

        /// <summary>
        /// Indicates that the Edge heartbeat is available.
        /// </summary>
        public bool ShowEdgeButton => this.showEdgeButton;

        /// <summary>
        /// The primary key used to identify settings.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Indicates whether SCI restarts on failure.
        /// </summary>
        public bool RestartOnFailure => this.restartOnFailure;

        /// <summary>
        /// Indicates whether SCI can use software to handle encoding if a hardware encoder
        /// is unavailable.
        /// </summary>
        public bool IsSoftwareFallbackEnabled => this.isSoftwareFallbackEnabled;

        /// <summary>
        /// Preferred method of changing <see cref="IsGridLayout"/>.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ToPriorityModeCmd { get; }

        /// <summary>
        /// Indicates whether the "stills" button is displayed.
        /// </summary>
        public bool ShowStillsButton => this.showStillsButton;

        /// <summary>
        /// Indicates whether the fullscreen button is available to the user.
        /// </summary>
        public bool ShowFullscreenButton => this.showFullscreenButton;

        /// <summary>
        /// Indicates whether SCI should start streaming automatically in certain cases.
        /// </summary>
        public bool StreamOnOpen => this.streamOnOpen;

        /// <summary>
        /// Switching to priority mode means grid layout is false; ToPriorityModeCmd and
        /// ToGridModeCmd are the intended ways to change the layout.
        /// </summary>
        private void ToPriorityMode()
        {
            // Goes through SetIsGridLayout instead of the field, so any logic in that setter runs.
            SetIsGridLayout(false);
        }

        /// <summary>
        /// Indicates whether the recording.button is available to the user.
        /// </summary>
        public bool ShowRecordingButton => this.showRecordingButton;

        /// <summary>
        /// Indicates whether the <see cref="IInput"/> is allowed to use the embedded browser
        /// for navigating to posted content, or if it should fallback to the
        /// Process version.
        /// </summary>
        public bool? RayfinBrowseContentsWeb => this.rayfinBrowseContentsWeb;

        /// <summary>
        /// Indicates whether the stream button is available to the user.
        /// </summary>
        public bool ShowStreamButton => this.showStreamButton;

        /// <summary>
        /// Indicates whether SCI input needs an access code to negotiate a stream.
        /// </summary>
        public bool IgnoreAccessCode => this.ignoreAccessCode;

        /// <summary>
        /// Indicates whether the SCI thumbnail auto aligns with a channel row to facilitate
        /// transitions.
        /// </summary>
        public bool IsAutoAlign => this.isAutoAlign;

        /// <summary>
        /// Preferred method of changing <see cref="IsGridLayout"/>.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ToGridModeCmd { get; }

        /// <summary>
        /// Indicates whether SCIs will downscale to inspector outputs.
        /// </summary>
        public bool DownscaleInspectorOutput => this.downscaleInspectorOutput;

        /// <summary>
        /// Indicates whether the image enhancement button is available to the user.
        /// </summary>
        public bool ShowImageEnhanceButton => this.showImageEnhanceButton;

        /// <summary>
        /// Indicates whether RTSP parameters will be visible on the channel name.
        /// </summary>
        [JsonIgnore]
        public bool ShowRtspParameters => this.showRtspParameters;

        /// <summary>
        /// Indicates whether data output is available to the user.
        /// </summary>
        public bool ShowDataOutput => this.showDataOutput;

        /// <summary>
        /// Indicates whether the blackbox button is available to the user.
        /// </summary>
        public bool ShowBlackboxButton => this.showBlackboxButton;


        /// <summary>
        /// Indicates whether the user may view the eventing UI in priority mode.
        /// </summary>
        public bool ShowEventingInPriority => this.showEventingInPriority;

        /// <summary>
        /// Indicates that there should be a visual indicator that a stream is needed.
        /// </summary>
        public bool ShowMustStreamMessage => this.showMustStreamMessage;

        private void SetIsGridLayout(bool value)
        {
            Set(nameof(IsGridLayout), ref isGridLayout, value);
        }
    }
}

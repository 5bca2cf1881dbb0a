namespace DravaFen.ViewModels {
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Reflection;
    using System.Text.Json.Serialization;
    using GalaSoft.MvvmLight.CommandWpf;
    using Microsoft.AspNetCore.SignalR.Client;
    using DravaFen.Services;
    using SoldeNia.Core.Features.Hub;
    using SoldeNia.WPF.Infrastructure.Settings;

    /// <summary>
    /// The settings the program reads at start and while it runs, restored from and saved to the
    /// settings store by the timed settings service.
    /// </summary>
    public partial class GlobalSettingsVM : IGlobalSettings
    {
        private readonly TimedSettingsService settingsService;
        private readonly TaskCompletionSource loaded = new(TaskCreationOptions.RunContinuationsAsynchronously);
        private string alternateDVROutputFileNameParsingPrefix;
        private bool rayfinDetectionEnabled = true;

        /// <summary>
        /// The settings as the program creates them; once they are among the settings service's
        /// settings, LoadGlobalSettingsAsync restores them through it.
        /// </summary>
        public GlobalSettingsVM(TimedSettingsService settingsService)
            : this()
        {
            this.settingsService = settingsService;
        }

        /// <summary>
        /// Reads a saved copy: the read-only settings are handed in by name, and a setting missing
        /// from the file takes its default here.
        /// </summary>
        [JsonConstructor]
        public GlobalSettingsVM(bool showRayfinControls = true, bool isGridLayout = false, bool showEdgeButton = true, bool restartOnFailure = false,
            bool isSoftwareFallbackEnabled = true, bool showStillsButton = true, bool showFullscreenButton = true, bool streamOnOpen = false,
            bool showRecordingButton = true, bool? rayfinBrowseContentsWeb = null, bool showStreamButton = true, bool ignoreAccessCode = false,
            bool isAutoAlign = false, bool downscaleInspectorOutput = false, bool showImageEnhanceButton = true, bool showDataOutput = true,
            bool showBlackboxButton = true, bool showEventingInPriority = true, bool showMustStreamMessage = false)
        {
            this.showRayfinControls = showRayfinControls;
            this.isGridLayout = isGridLayout;
            this.showEdgeButton = showEdgeButton;
            this.restartOnFailure = restartOnFailure;
            this.isSoftwareFallbackEnabled = isSoftwareFallbackEnabled;
            this.showStillsButton = showStillsButton;
            this.showFullscreenButton = showFullscreenButton;
            this.streamOnOpen = streamOnOpen;
            this.showRecordingButton = showRecordingButton;
            this.rayfinBrowseContentsWeb = rayfinBrowseContentsWeb;
            this.showStreamButton = showStreamButton;
            this.ignoreAccessCode = ignoreAccessCode;
            this.isAutoAlign = isAutoAlign;
            this.downscaleInspectorOutput = downscaleInspectorOutput;
            this.showImageEnhanceButton = showImageEnhanceButton;
            this.showDataOutput = showDataOutput;
            this.showBlackboxButton = showBlackboxButton;
            this.showEventingInPriority = showEventingInPriority;
            this.showMustStreamMessage = showMustStreamMessage;
            ToPriorityModeCmd = new RelayCommand(ToPriorityMode);
            ToGridModeCmd = new RelayCommand(() => SetIsGridLayout(true));
        }

        /// <summary>
        /// The prefix that output file names of DVR reports are parsed with. Setting it always
        /// notifies, so assigning the same value refreshes what depends on it.
        /// </summary>
        public string AlternateDVROutputFileNameParsingPrefix
        {
            get => alternateDVROutputFileNameParsingPrefix;
            set
            {
                alternateDVROutputFileNameParsingPrefix = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Whether Rayfin cameras are searched for; a change is told, so that the search follows it.
        /// </summary>
        public bool RayfinDetectionEnabled
        {
            get => rayfinDetectionEnabled;
            set => Set(ref rayfinDetectionEnabled, value);
        }

        /// <summary>
        /// How long the project header and event overlays stay shown.
        /// </summary>
        public int PermanentOverlayDisplayTime { get; set; } = 10;

        /// <summary>
        /// "Nexus" makes the Nexus server the program's time source.
        /// </summary>
        public string TimeSourceType { get; set; }

        /// <summary>
        /// The data logging interval in milliseconds.
        /// </summary>
        public int LoggingInterval { get; set; } = 1000;

        /// <summary>
        /// The project: its name also prefixes the data log files.
        /// </summary>
        public string EventName { get; set; }

        public string Location { get; set; }

        public string Client { get; set; }

        /// <summary>
        /// The video settings profile that the main output loads at start.
        /// </summary>
        public string DefaultVideoSettingsProfile { get; set; }

        public bool ShowOBSBrowserSKU { get; set; } = true;

        public bool UseGPSTime { get; set; }

        /// <summary>
        /// The input and output plugins, by kind.
        /// </summary>
        public ObservableCollection<string> Plugins { get; set; } = new();

        [JsonIgnore]
        public bool CacheShowSettings { get; set; }

        [JsonIgnore]
        public bool CacheGlobalSettings { get; set; }

        public void AddInputPlugin() => Plugins.Add("Input");

        public void AddOutputPlugin() => Plugins.Add("Output");

        /// <summary>
        /// Runs the settings service's load, which restores every setting that joined it, these
        /// included, and starts saving them. onSuccess runs once these are restored; when their
        /// saved copy can't be read or applied they keep their values and InvalidDataException
        /// says why.
        /// </summary>
        public async Task LoadGlobalSettingsAsync(Action onSuccess)
        {
            SettingsManager.GlobalSettings = this;
            string error = null;
            void OnApplySettingsError(object sender, string message)
            {
                if (message.StartsWith($"{nameof(GlobalSettingsVM)} {Id}:"))
                {
                    error = message;
                }
            }
            settingsService.ApplySettingsError += OnApplySettingsError;
            try
            {
                await settingsService.LoadAsync();
            }
            finally
            {
                settingsService.ApplySettingsError -= OnApplySettingsError;
                loaded.TrySetResult();
            }
            if (error is not null)
            {
                throw new InvalidDataException(error);
            }
            onSuccess?.Invoke();
        }

        /// <summary>
        /// Waits for the load, then sends the settings over the client hub connection, while it is
        /// connected.
        /// </summary>
        public async Task ApplyGlobalSettingsAsync(HubService hub)
        {
            await loaded.Task;
            if (hub?.CurrentHubMethods?.State == HubConnectionState.Connected)
            {
                await hub.CurrentHubMethods.SendAsync("GlobalSettings", this);
            }
        }

        /// <summary>
        /// Takes the saved copy's values: a read-only setting through its backing field, named
        /// after it.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            foreach (PropertyInfo property in typeof(GlobalSettingsVM).GetProperties())
            {
                if (property.IsDefined(typeof(JsonIgnoreAttribute)))
                {
                    continue;
                }
                object value = property.GetValue(clone);
                if (property.SetMethod?.IsPublic == true)
                {
                    property.SetValue(this, value);
                }
                else
                {
                    typeof(GlobalSettingsVM).GetField(char.ToLowerInvariant(property.Name[0]) + property.Name[1..], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, value);
                }
            }
            RaisePropertyChanged(string.Empty);
            return Task.CompletedTask;
        }
    }
}

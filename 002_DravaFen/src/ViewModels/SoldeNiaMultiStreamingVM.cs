namespace DravaFen.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using SymeBex.FenreRia.Interfaces;
    using SymeBex.FenreRia.ViewModels;
    using System.Drawing;
    using System.Collections.Generic;
    using SoldeNia.Standard.Enum;
    using SoldeNia.WPF.Shared.Dialogs;
    using SoldeNia.WPF.Shared.TimeSource;
    using SoldeNia.WPF.Shared.Unsorted;
    using SoldeNia.WPF.Shared.Abstractions;
    using DravaFen.Services;
    using SoldeNia.Standard.Models;
    using System.Net.NetworkInformation;
    using System.Security.Cryptography;
    using SoldeNia.WPF.Infrastructure.Logging;
    using System.Reflection;
    using DravaFen.Features.Output;
    using System.Drawing.Text;
    using ExifLibrary;
    using DravaFen.Features.DataSync;
    using Microsoft.Extensions.DependencyInjection;
    using DravaFen.Features.Clients;
    using DravaFen.Features.Channels;
    using SymeBex.FenreRia.Services;
    using DravaFen.Models;
    using System.Text.Json.Serialization;
    using SoldeNia.WPF.Infrastructure.Settings;
    using SoldeNia.Core.Models;
    using SoldeNia.WPF.Infrastructure.Logging.Data;
    using System.Diagnostics;
    using System.Threading.Tasks;

    /// <summary>
    /// Abstracts a streaming SCI to support projects that may not require an actual .dll
    /// to interface the input to the stream.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class SoldeNiaMultiStreamingVM : ObservableObject, ISetting, IId, IStreamConfiguration
    {
        /// <summary>
        /// Represents 'Auto' in a string.
        /// </summary>
        public const string Auto = "Auto";

        /// <summary>
        /// Injected services are readonly; the mutable fields below hold the stream state and
        /// configuration.
        /// </summary>
        private readonly ChannelNameVM channelNameVM;

        private readonly DataRelayService dataOutput;

        private readonly IDialogService dialog;

        private readonly IEnumerable<IPreviewInput> inputs;

        private readonly ILogger logger;

        private readonly PresentationSourcesService presentationService;

        private readonly VideoScalingService scaler;

        private readonly ITimeSourceService timeSource;

        /// <summary>
        /// Persisted as the server address of the streamer.
        /// </summary>
        private string address;

        private int audioBitrate;

        private RelayCommand copyLinkCmd;

        private RelayCommand copyUrlCmd;

        /// <summary>
        /// Stored in the field, but IsDataEmbedded always returns false, so embedding stays off
        /// whatever this holds.
        /// </summary>
        private int dataEmbedFrequency;

        private double framerate;

        private bool isAudioEnabled;

        private bool isAutoReconnect;

        private bool isDataEmbedded;

        private bool isReconnecting;

        private bool isRemoteOnly;

        /// <summary>
        /// Null means an unknown stream state; changes are signalled through IsStreamingChanged.
        /// </summary>
        private bool? isStreaming;

        /// <summary>
        /// Multiplied by ReRequestFactor and the try count to space out retries; for example 5 × 3
        /// × 2 tries gives 30 between attempts.
        /// </summary>
        private int loginTimeout;

        /// <summary>
        /// A GDI bitmap that holds unmanaged resources, so whoever replaces it must dispose the old
        /// one.
        /// </summary>
        private System.Drawing.Bitmap logoImage;

        private IMixer mixer;

        private RelayCommand openUrlCmd;

        private string peerIP;

        private Presentation presentation;

        private int presentationId;

        private RelayCommand refreshCmd;

        private int reRequestFactor;

        /// <summary>
        /// Serialized with SizeJsonConverter, because System.Drawing.Size has no built-in JSON
        /// form.
        /// </summary>
        private Size resolution;

        private ServerId selectedServer;

        /// <summary>
        /// The streamer used at runtime; SelectedStreamerType is persisted so the choice can be
        /// resolved again on load.
        /// </summary>
        private ISoldeNiaStream selectedStreamer;

        private RelayCommand showUrlDialogCmd;

        private string srtContainerName;

        private RelayCommand startCmd;

        private RelayCommand stopCmd;

        private StreamClientInfo streamClientInfo;

        private string streamId;

        private bool streamOnStart;

        /// <summary>
        /// MPlatform COM plugin collections for the source and output video paths.
        /// </summary>
        private MPLATFORMLib.IMPlugins videoOutput;

        private MPLATFORMLib.IMPlugins videoSource;

        /// <summary>
        /// COM character-generator object used for the watermark overlay.
        /// </summary>
        private MLCHARGENLib.CoMLCharGenClass watermark;

        private string watermarkId;

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private SoldeNiaMultiStreamingVM()
        {
        }

        public SoldeNiaMultiStreamingVM(IEnumerable<IPreviewInput> inputs, IEnumerable<ISoldeNiaStream> streamers, IEnumerable<ServerId> servers, ChannelNameVM channelNameVM, VideoScalingService scaler, DataRelayService dataOutput, ITimeSourceService timeSource, IDialogService dialog, ILogger logger, PresentationSourcesService presentationService)
        {
            this.inputs = inputs;
            this.channelNameVM = channelNameVM;
            this.scaler = scaler;
            this.dataOutput = dataOutput;
            this.timeSource = timeSource;
            this.dialog = dialog;
            this.logger = logger;
            this.presentationService = presentationService;
            Streamers = streamers;
            Servers = servers;
            Presentations = new ObservableCollection<Presentation>();
            BitRates = new[] { 500, 1000, 2000, 4000, 8000 };
            FrameRates = new[] { 15, 25, 29.97, 30, 50, 60 };
            Resolutions = new[] { new Size(640, 360), new Size(1280, 720), new Size(1920, 1080) };
            framerate = 30;
            audioBitrate = 64;
            dataEmbedFrequency = 1;
            loginTimeout = 5;
            reRequestFactor = 3;
        }

        /// <summary>
        /// Where the stream is watched: the peer's address for a point to point stream, else the
        /// server's.
        /// </summary>
        private string Url => string.IsNullOrWhiteSpace(this.peerIP) ? this.address : this.peerIP;

        /// <summary>
        /// Streams the first started input at the chosen size and rate, with the timecode (or the data,
        /// when embedded) and the channel name as watermark burned in.
        /// </summary>
        private async Task StartAsync()
        {
            var input = this.inputs.FirstOrDefault(i => i.IsStarted == true) ?? this.inputs.First();
            this.SourceResolution = input.GetResolution();
            this.videoSource = this.scaler.Scale(input, this.resolution, this.framerate);
            this.mixer = this.IsDataEmbedded ? new DataMixer(this.dataOutput, this.videoSource) : new TimecodeMixer(this.timeSource, this.videoSource);
            this.mixer.SetFrequency(this.dataEmbedFrequency);
            this.mixer.AddOverlay();
            this.watermark = new MLCHARGENLib.CoMLCharGenClass();
            this.watermark.AddNewItem(this.channelNameVM.ChannelName, 0, 0, 0, 1, ref this.watermarkId);
            this.mixer.Mixer.PluginsAdd(this.watermark, 0);
            this.videoOutput = this.mixer.Mixer;
            this.selectedStreamer = this.Streamers.FirstOrDefault(s => s.TransmissionType == this.SelectedStreamerType) ?? this.Streamers.First();
            await this.selectedStreamer.StartAsync(this.videoOutput);
            // The stream's data goes over the client hub under the address it is watched at, the one a receiver plays.
            this.streamId = this.Url;
            this.SetIsStreaming(true);
        }

        private async Task StopAsync()
        {
            try
            {
                await this.selectedStreamer.StopAsync();
            }
            finally
            {
                this.mixer.Close();
                this.SetIsStreaming(false);
            }
        }

        private void SetIsStreaming(bool? value)
        {
            this.isStreaming = value;
            this.RaisePropertyChanged(nameof(this.IsStreaming));
            this.IsStreamingChanged?.Invoke(this, value);
        }

        /// <summary>
        /// Provides a collection of frame rates that should be displayed for selection.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<double> FrameRates { get; }

        /// <summary>
        /// Raised when <see cref="IsStreaming"/> changes.
        /// </summary>
        public event EventHandler<bool?> IsStreamingChanged;
        
        /// <summary>
        /// Stops the edge stream.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StopCmd => this.stopCmd ??= new RelayCommand(() => _ = this.StopAsync());

        /// <summary>
        /// The embedded data transmission frequency.
        /// </summary>
        public int DataEmbedFrequency { get => this.dataEmbedFrequency; set => this.Set(ref this.dataEmbedFrequency, value); }

        /// <summary>
        /// A collection of known <see cref="Streamer"/> servers.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<ServerId> Servers { get; }

        /// <summary>
        /// Indicates if this input should start when the application starts.
        /// </summary>
        public bool StreamOnStart { get => this.streamOnStart; set => this.Set(ref this.streamOnStart, value); }

        /// <summary>
        /// Refreshes the stream until successful.
        /// </summary>
        [JsonIgnore]
        public RelayCommand RefreshCmd => this.refreshCmd ??= new RelayCommand(async () =>
        {
            this.Set(ref this.isReconnecting, true, nameof(this.IsReconnecting));
            for (var tries = 1; this.isStreaming != true; tries++)
            {
                try
                {
                    await this.StartAsync();
                }
                catch (Exception e)
                {
                    this.logger.LogEvent(SoldeNiaLogCategory.AppEvent, SoldeNiaLogSeverity.Warning, $"Stream not started ({tries}): {e.Message}");
                    await Task.Delay(TimeSpan.FromSeconds(this.loginTimeout * this.reRequestFactor * tries));
                }
            }
            this.Set(ref this.isReconnecting, false, nameof(this.IsReconnecting));
        });

        /// <summary>
        /// A collection of resolutions that represent the input source for this edge stream.
        /// </summary>
        [JsonIgnore]
        public virtual IEnumerable<Size> Resolutions { get; }

        /// <summary>
        /// Opens the URL associated with this edge stream.
        /// </summary>
        [JsonIgnore]
        public RelayCommand OpenUrlCmd => this.openUrlCmd ??= new RelayCommand(() => Process.Start(new ProcessStartInfo(this.Url) { UseShellExecute = true }));

        /// <summary>
        /// Starts the edge stream.
        /// </summary>
        [JsonIgnore]
        public virtual RelayCommand StartCmd => this.startCmd ??= new RelayCommand(() => _ = this.StartAsync());

        /// <summary>
        /// Indicates if the stream can support Point to Point connections depending on what
        /// output media it has chosen.
        /// </summary>
        public bool ShowPointToPoint { get; }

        /// <summary>
        /// The id used to look up <see cref="Presentation"/>.
        /// </summary>
        public int PresentationId => this.presentationId;

        /// <summary>
        /// Provides an element to display that the client is reconnecting.
        /// </summary>
        [JsonIgnore]
        public bool IsReconnecting => this.isReconnecting;

        /// <summary>
        /// Copies the URL of this input to the clipboard.
        /// </summary>
        [JsonIgnore]
        public RelayCommand CopyUrlCmd => this.copyUrlCmd ??= new RelayCommand(() => System.Windows.Clipboard.SetText(this.Url ?? string.Empty));

        /// <summary>
        /// Multipliers the number of tries against <see cref="IStreamConfiguration.LoginTimeout"/> to determine the total amount of time between
        /// retrying to streamer.
        /// </summary>
        [JsonIgnore]
        public int ReRequestFactor => this.reRequestFactor;

        /// <summary>
        /// The unique Id for the database.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The IP Address of the peer to stream to.
        /// </summary>
        public string PeerIP { get => this.peerIP; set => this.Set(ref this.peerIP, value); }

        /// <summary>
        /// The server address of the streamer.
        /// </summary>
        public string Address { get => this.address; set => this.Set(ref this.address, value); }

        /// <summary>
        /// The actual selected streamer. If left as null, the actual streamer will be chosen based on the
        /// input's Server property.
        /// </summary>
        public TransmissionTypes? SelectedStreamerType { get; set; }
       
        /// <summary>
        /// The bitrate of the audio stream.
        /// </summary>
        public int AudioBitrate { get => this.audioBitrate; set => this.Set(ref this.audioBitrate, value); }

        /// <summary>
        /// A range of bitrates that can be displayed for selection.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<int> BitRates { get; }

        /// <summary>
        /// The selected streamer app id.
        /// </summary>
        [JsonIgnore]
        public string StreamId => this.streamId;
        
        /// <summary>
        /// Raised when <see cref="SelectedServer"/> changes.
        /// </summary>
        public event EventHandler<ServerId> SelectedServerChanged;

        /// <summary>
        /// The frame rate for the stream.
        /// </summary>
        public double FrameRate { get => this.framerate; set => this.Set(ref this.framerate, value); }

        /// <summary>
        /// The resolution of the video stream. By setting this property, the input source is resized so that it is scaled to this size
        /// when writing to the actual output of the stream. If left as null, the full input resolution is used.
        /// </summary>
        [JsonConverter(typeof(SizeJsonConverter))]
        public Size Resolution { get => this.resolution; set => this.Set(ref this.resolution, value); }

        /// <summary>
        /// An object that wraps required information for connecting video and audio to the SoldeNia Streaming services.
        /// </summary>
        [JsonIgnore]
        public StreamClientInfo StreamClientInfo => this.streamClientInfo;

        /// <summary>
        /// The server to stream to.
        /// </summary>
        public ServerId SelectedServer
        {
            get => this.selectedServer;
            set
            {
                if (this.Set(ref this.selectedServer, value)) this.SelectedServerChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// The amount of time to wait to try and connect again to login.
        /// </summary>
        public int LoginTimeout { get => this.loginTimeout; set => this.Set(ref this.loginTimeout, value); }

        /// <summary>
        /// Indicates if data should be embedded into video.
        /// </summary>
        public bool IsDataEmbedded => false;

        /// <summary>
        /// Indicates whether the client should try and recover a lost connection.
        /// </summary>
        public bool IsAutoReconnect { get => this.isAutoReconnect; set => this.Set(ref this.isAutoReconnect, value); }

        /// <summary>
        /// Copies a link for the current client to the clipboard.
        /// </summary>
        [JsonIgnore]
        public RelayCommand CopyLinkCmd => this.copyLinkCmd ??= new RelayCommand(() => System.Windows.Clipboard.SetText(this.Url));

        /// <summary>
        /// Represents the size of the input video source.
        /// </summary>
        [JsonIgnore]
        public Size SourceResolution { get; private set; }

        /// <summary>
        /// Indicates if a client stream is running.
        /// </summary>
        [JsonIgnore]
        public bool? IsStreaming => this.isStreaming;

        /// <summary>
        /// Indicates if the audio should be enabled or disabled on the audio input.
        /// </summary>
        public bool IsAudioEnabled { get => this.isAudioEnabled; set => this.Set(ref this.isAudioEnabled, value); }

        /// <summary>
        /// Indicates whether this input is online via a remote connection.
        /// </summary>
        [JsonIgnore]
        public bool IsRemoteOnly => this.isRemoteOnly;

        /// <summary>
        /// The <see cref="ISoldeNiaStream"/> that will actually stream to the service.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<ISoldeNiaStream> Streamers { get; }

        /// <summary>
        /// The presentation that will be streamed.
        /// </summary>
        [JsonIgnore]
        public Presentation Presentation => this.presentation;

        /// <summary>
        /// A command that will display the URL associated with this stream.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ShowUrlDialogCmd => this.showUrlDialogCmd ??= new RelayCommand(() => this.dialog.ShowDialog(this.Url, "Stream URL", System.Windows.MessageBoxButton.OK));

        /// <summary>
        /// The id used to look up the empty streamer.
        /// </summary>
        [JsonIgnore]
        public string ConnectionId { get; set; }

        /// <summary>
        /// The selected input. This will cause <see cref="Input"/> to start.
        /// </summary>
        [JsonIgnore]
        public ISoldeNiaStream SelectedStreamer => this.selectedStreamer;

        /// <summary>
        /// <see cref="Presentation"/>s available via the input.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<Presentation> Presentations { get; }

    }
}

namespace DravaFen.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Media;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using SoldeNia.Core.Features.Identity;
    using SoldeNia.Core.Models;
    using SoldeNia.Standard.Enum;
    using SoldeNia.WPF.Shared.AudioInput;
    using SoldeNia.WPF.Shared.Dialogs;
    using SoldeNia.WPF.Shared.Dispatch;
    using SymeBex.FenreRia.Interfaces;
    using SymeBex.FenreRia.Models;
    using SymeBex.FenreRia.ViewModels;
    using SoldeNia.WPF.Infrastructure.Logging;
    using SoldeNia.WPF.Infrastructure.Settings;
    using System.Text.Json.Serialization;
    using Microsoft.Extensions.DependencyInjection;
    using SoldeNia.Core.Features.Client;
    using SoldeNia.WPF.Shared.Abstractions;
    using SoldeNia.WPF.Shared.Unsorted;
    using DravaFen.Features.Clients;

    /// <summary>
    /// Used for some picture-in-picture modes of PriraBex.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class PresentationInputVM : ObservableObject, IPreviewInputVM, ISetting, IId
    {
        /// <summary>
        /// Services injected for this input; they are not serialized with the settings.
        /// </summary>
        private readonly IReadOnlyAudioInputState audioInputState;

        private readonly IDialogService dialog;

        private readonly IDispatcher dispatcher;

        private readonly IdentityService identityService;

        private readonly ILogger logger;

        private readonly PresentationSourcesService presentationService;

        private readonly IEnumerable<IStreamInput> streamInputs;

        /// <summary>
        /// The access code is excluded from JSON through its JsonIgnore property, so it is never
        /// saved with the settings.
        /// </summary>
        private string accessCode;

        private string address;

        /// <summary>
        /// Channel and Address are persisted, and together they identify where this input comes
        /// from.
        /// </summary>
        private Channel channel;

        private bool ignoreAccessCode;

        /// <summary>
        /// The active stream input, chosen from the injected stream inputs.
        /// </summary>
        private IStreamInput input;

        private bool isRefreshing;

        /// <summary>
        /// Null means the start state is not yet known, as distinct from stopped (false) or started
        /// (true); it is raised through IsStartedChanged.
        /// </summary>
        private bool? isStarted;

        private bool isValidAccessCode;

        /// <summary>
        /// Holds a clone of this input.
        /// </summary>
        private PresentationInputVM pClone;

        private RelayCommand refreshCmd;

        private string resolution;

        private RelayCommand restartCmd;

        private RelayCommand restartInputCmd;

        /// <summary>
        /// Persisted, unlike the PresentationSources list, which is rebuilt at runtime.
        /// </summary>
        private PresentationSources selectedPresentation;

        /// <summary>
        /// Takes the latency value as its integer parameter.
        /// </summary>
        private RelayCommand<int> setLatencyCmd;

        private RelayCommand startCmd;

        private RelayCommand startOneTimeCmd;

        private RelayCommand stopCmd;

        private string summary;

        /// <summary>
        /// Indicates if the access code should be ignored for SCIs. 
        /// </summary>
        [JsonIgnore]
        public bool IgnoreAccessCode { get => this.ignoreAccessCode; set => this.Set(ref this.ignoreAccessCode, value); }

        /// <summary>
        /// Presentations available to this input.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<PresentationSources> PresentationSources { get; }

        /// <summary>
        /// Starts the SCI input one time.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StartOneTimeCmd => this.startOneTimeCmd ??= new RelayCommand(this.StartOneTime);

        /// <summary>
        /// Restarts the <see cref="IInput"/> for this channel.
        /// </summary>
        [JsonIgnore]
        public RelayCommand RestartInputInputCmd { get; }

        /// <summary>
        /// Raised when <see cref="IsStarted"/> changes.
        /// </summary>
        public event EventHandler<bool?> IsStartedChanged;

        /// <summary>
        /// Returns the input type as a string. Currently always returns 'Presentation'.
        /// </summary>
        /// <returns>Returns the input type as a string.</returns>
        public override string ToString()
        {
            // A fixed string, also used by InputType, so renaming it changes what the UI shows for
            // the input type.
            return "Presentation";
        }

        /// <summary>
        /// The <see cref="Channel"/> this input represents.
        /// </summary>
        public Channel Channel { get => this.channel; set => this.Set(ref this.channel, value); }

        /// <summary>
        /// The address that this input came from.
        /// </summary>
        public string Address { get => this.address; set => this.Set(ref this.address, value); }

        /// <summary>
        /// Represents an icon to visually identify this input type.
        /// </summary>
        [JsonIgnore]
        public PathGeometry Icon { get; }

        /// <summary>
        /// Indicates if the input has been started.
        /// </summary>
        public bool? IsStarted => this.isStarted;

        /// <summary>
        /// Raised when the input disconnects.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Returns the input type as a string. Currently always returns 'Presentation'.
        /// </summary>
        [JsonIgnore]
        public string InputType => this.ToString();

        /// <summary>
        /// Stops the input.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StopCmd => this.stopCmd ??= new RelayCommand(this.Stop);

        /// <summary>
        /// Attempts to restart the input.
        /// </summary>
        [JsonIgnore]
        public RelayCommand RestartCmd => this.restartCmd ??= new RelayCommand(() => this.Input = this.input);

        /// <summary>
        /// Restarts the <see cref="IInput"/> for this channel.
        /// </summary>
        [JsonIgnore]
        public RelayCommand RestartInputCmd { get; }

        /// <summary>
        /// The selected <see cref="PresentationSources"/> associated with this input.
        /// </summary>
        public PresentationSources SelectedPresentation
        {
            get => this.selectedPresentation;
            set
            {
                this.Set(ref this.selectedPresentation, value);
                this.Channel = value?.Channels.FirstOrDefault();
                this.AccessCode = this.accessCode;
            }
        }

        /// <summary>
        /// Indicates that this input has a valid access code.
        /// </summary>
        public bool IsValidAccessCode => this.isValidAccessCode;

        /// <summary>
        /// Sets the <see cref="Nexus"/> <see cref="Client.Latency"/> for this input's channel.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<int> SetLatencyCmd { get; }

        /// <summary>
        /// Provides a string that describes this input.
        /// </summary>
        public string Summary => this.summary;

        /// <summary>
        /// The unique identifier that represents this input object.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Raised when <see cref="Input"/> has connected.
        /// </summary>
        public event EventHandler Connected;

        /// <summary>
        /// Indicates if the channel is refreshing.
        /// </summary>
        public bool IsRefreshing => this.isRefreshing;

        /// <summary>
        /// Gets the access code.
        /// </summary>
        [JsonIgnore]
        public string AccessCode
        {
            get => this.accessCode;
            set
            {
                this.Set(ref this.accessCode, value);
                this.Set(ref this.isValidAccessCode, this.presentationService.IsValidAccessCode(this.selectedPresentation?.Presentation, value), nameof(this.IsValidAccessCode));
            }
        }

        /// <summary>
        /// Refreshes presentations.
        /// </summary>
        [JsonIgnore]
        public RelayCommand RefreshCmd => this.refreshCmd ??= new RelayCommand(() => _ = this.presentationService.LoadAndRegisterSourcesInBackground(this.PresentationSources));

        /// <summary>
        /// Starts the SCI input.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StartCmd => this.startCmd ??= new RelayCommand(this.Start);

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private PresentationInputVM()
            : this(new PresentationSourcesService(new(), null), new())
        {
        }

        public PresentationInputVM(PresentationSourcesService presentationService, ObservableCollection<PresentationSources> presentationSources)
        {
            this.presentationService = presentationService;
            this.streamInputs = presentationService.Channels;
            this.PresentationSources = presentationSources;
        }

        /// <summary>
        /// The stream input playing this channel. Setting it stops the one before and starts this
        /// one on <see cref="Address"/>, in the background.
        /// </summary>
        [JsonIgnore]
        public IStreamInput Input
        {
            get => this.input;
            set
            {
                var previous = this.input;
                if (previous is not null)
                {
                    previous.Connected -= this.OnInputConnected;
                    previous.Disconnected -= this.OnInputDisconnected;
                }
                this.input = value;
                if (value is null) return;
                value.Connected += this.OnInputConnected;
                value.Disconnected += this.OnInputDisconnected;
                var playing = this.address;
                _ = Task.Run(async () =>
                {
                    if (previous is not null) await previous.StopAsync();
                    await value.StartAsync(playing);
                });
            }
        }

        /// <summary>
        /// Whether the input was told to play and not to stop since.
        /// </summary>
        [JsonIgnore]
        public bool IsPlayRequested { get; set; }

        public event EventHandler UserStopped;

        /// <summary>
        /// Plays the channel chosen, refused without a valid access code unless it is to be ignored.
        /// </summary>
        private void Start()
        {
            if (this.channel is null || !(this.ignoreAccessCode || this.isValidAccessCode))
            {
                this.Set(ref this.summary, "A valid access code is needed.", nameof(this.Summary));
                return;
            }
            this.Play(this.presentationService.Register(this.channel));
        }

        /// <summary>
        /// Plays the stream at <see cref="Address"/>, a link that needs no access code.
        /// </summary>
        private void StartOneTime()
        {
            if (string.IsNullOrWhiteSpace(this.address)) return;
            this.Play(this.presentationService.Register(new Channel { Name = this.address, Address = this.address }));
        }

        private void Play(Channel toPlay)
        {
            this.Channel = toPlay;
            this.Address = toPlay.Address;
            this.Set(ref this.summary, $"{this.selectedPresentation?.Presentation?.Name} {toPlay.Name}".Trim(), nameof(this.Summary));
            this.IsPlayRequested = true;
            this.Input = toPlay;
        }

        private void Stop()
        {
            this.UserStopped?.Invoke(this, EventArgs.Empty);
            this.IsPlayRequested = false;
            var playing = this.input;
            this.Input = null;
            _ = playing?.StopAsync();
            this.SetIsStarted(false);
        }

        private void OnInputConnected(object sender, EventArgs e)
        {
            this.SetIsStarted(true);
            this.Connected?.Invoke(this, EventArgs.Empty);
        }

        private void OnInputDisconnected(object sender, EventArgs e) => this.Disconnected?.Invoke(this, EventArgs.Empty);

        private void SetIsStarted(bool value)
        {
            if (this.Set(ref this.isStarted, value, nameof(this.IsStarted))) this.IsStartedChanged?.Invoke(this, value);
        }
    }
}

/*
 * Builds one RestHelper over the RayfinIPService and hands it to every camera feature view model
 * it creates, so all of them talk to the same address. It then polls the camera to keep those view
 * models current. A single-shot one-second timer drives the poll: a ping, then a state read that
 * is full until one full state has arrived and holds only changes after that. The state is applied
 * on the dispatcher to the RestHelper, the time service and the view models listed there. The
 * timer restarts only when a poll ends, so polls never overlap. An IP address typed into the RTSP
 * input is copied into the IP service that RestHelper reads.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Toasts;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Projects;
using DravaFen.Features.Recording;
using DravaFen.ViewModels;
using SymeBex.Attributes;
using SymeBex.Enums;
using SymeBex.Extras;
using SymeBex.Overlay.ViewModels;
using SymeBex.FenreRia.Models;
using System.Text.Json.Serialization;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Receives data from the remote and presents it to the client
    /// </summary>
    public partial class RayfinService : ObservableObject
    {
        /// <summary>
        /// After this many consecutive failed pings the camera counts as lost, and the next
        /// successful poll asks for the full state again.
        /// </summary>
        private const int MaxPings = 3;

        /// <summary>
        /// Milliseconds from the end of one poll to the start of the next, since the timer doesn't
        /// repeat by itself.
        /// </summary>
        private const int PollInterval = 1000;

        private readonly Timer pollTimer;

        private readonly SubCUDPListener udpListener;

        private readonly IDialogService dialogService;

        private readonly DataIOCollectionVM dataIOCollectionVM;

        /// <summary>
        /// Counts failed pings in a row; the first successful ping sets it back to 0.
        /// </summary>
        private int failedPings;

        private readonly RayfinIPService rayfinIPService;

        private readonly RestHelper restHelper;

        /// <summary>
        /// False until a full state has arrived, and false again after a lost connection, so the
        /// first poll after reconnecting reads everything.
        /// </summary>
        private bool hasFullState;

        private RelayCommand scriptBuilderCmd;

        private RelayCommand speedTestCmd;

        private readonly IDispatcher dispatcher = DispatcherProviderExtensions.UsePreviewInputDispatcher();

        private readonly RayfinTimeService rayfinTimeService;

        private PanAndTiltVM panAndTilt;

        public RayfinService(RayfinIPService rayfinIPService, SubCUDPListener udpListener, DataIOCollectionVM dataIOCollectionVM, IDialogService dialogService)
        {
            this.rayfinIPService = rayfinIPService;
            this.udpListener = udpListener;
            this.dataIOCollectionVM = dataIOCollectionVM;
            this.dialogService = dialogService;
            restHelper = new RestHelper(rayfinIPService);
            SystemInfoVM = new SystemInfoVM();
            RayfinControl = new RayfinControlVM(restHelper, dialogService, dispatcher);
            LEDSettings = new LEDSettingsVM(restHelper);
            LaserSettings = new LaserSettingsVM(restHelper, dispatcher);
            MultiSenseSettings = new MultiSenseSettingsVM(restHelper, dispatcher);
            // FunctionalSafety takes the LED and laser view models, so those must be built before
            // it.
            FunctionalSafety = new FunctionalSafety(LEDSettings, LaserSettings);
            IMUVM = new IMUVM(restHelper, dialogService);
            // Two view models, for aux ports 0 and 1, and both are given the laser settings.
            AuxDevicesVM0 = new AuxDevicesVM(restHelper, 0, LaserSettings);
            AuxDevicesVM1 = new AuxDevicesVM(restHelper, 1, LaserSettings);
            ExpansionVM = new ExpansionVM(restHelper);
            WhiteBalance = new WhiteBalanceVM(restHelper, dispatcher);
            Network = new RayfinNetworkVM(restHelper, dialogService);
            rayfinTimeService = new RayfinTimeService(restHelper);
            RayfinTimeVM = new RayfinTimeVM(rayfinTimeService, dialogService);
            RayfinVideoOutput = new RayfinVideoOutputSettingsVM(restHelper, dispatcher);
            // The listener is registered with the data IO collection and also wrapped by
            // RayfinDefinedDataVM.
            var dataListener = new RayfinDataListener(rayfinIPService, udpListener);
            dataIOCollectionVM.Add(dataListener);
            RayfinDefinedDataVM = new RayfinDefinedDataVM(dataListener);
            RayfinInput = new RayfinRTSPInputVM(new MPLink(), dialogService, SoldeNiaLogger.Instance, restHelper);
            // RestHelper builds each request URL from the IP service, so copying the address here
            // points every later call, including the next poll, at the new camera.
            RayfinInput.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(RayfinInput.IPAddress))
                {
                    rayfinIPService.IPAddress = RayfinInput.IPAddress;
                }
            };

            RayfinFileVM = new RayfinFileVM(new RayfinFileService(restHelper), dialogService);
            // With AutoReset false the timer fires once per Start; PollTimerElapsed starts it
            // again when it ends.
            pollTimer = new Timer(PollInterval) { AutoReset = false };
            pollTimer.Elapsed += OnPollTimerElapsed;
            pollTimer.Start();
        }

        [JsonIgnore]
        public RestHelper RestHelper => restHelper;

        [JsonIgnore]
        public RayfinControlVM RayfinControl { get; }

        [JsonIgnore]
        public LEDSettingsVM LEDSettings { get; }

        public RelayCommand SpeedTestCmd { get; }

        [JsonIgnore]
        public AuxDevicesVM AuxDevicesVM1 { get; }

        [JsonIgnore]
        public RayfinTimeVM RayfinTimeVM { get; }

        public RelayCommand ScriptBuilderCmd { get; }

        [JsonIgnore]
        public AuxDevicesVM AuxDevicesVM0 { get; }

        /// <summary>
        /// PanAndTilt, FunctionalSafety, RayfinVideoOutput, RayfinInput and RayfinDefinedDataVM
        /// carry no JsonIgnore and so take part in serialisation. PanAndTilt is made when first asked
        /// for, as it holds a WPF type (its Force, a Point).
        /// </summary>
        public PanAndTiltVM PanAndTilt => panAndTilt ??= new PanAndTiltVM(restHelper);

        [JsonIgnore]
        public LaserSettingsVM LaserSettings { get; }

        [JsonIgnore]
        public RayfinNetworkVM Network { get; }

        [JsonIgnore]
        public ExpansionVM ExpansionVM { get; }

        public FunctionalSafety FunctionalSafety { get; }

        [JsonIgnore]
        public ObservableDictionary<int, ExpansionOutputService> ExpansionOutputs { get; }

        [JsonIgnore]
        public WhiteBalanceVM WhiteBalance { get; }

        public RayfinVideoOutputSettingsVM RayfinVideoOutput { get; }

        [JsonIgnore]
        public SystemInfoVM SystemInfoVM { get; }

        public RayfinRTSPInputVM RayfinInput { get; }

        [JsonIgnore]
        public RayfinFileVM RayfinFileVM { get; }

        [JsonIgnore]
        public IMUVM IMUVM { get; }

        [JsonIgnore]
        public MultiSenseSettingsVM MultiSenseSettings { get; }

        public RayfinDefinedDataVM RayfinDefinedDataVM { get; }

        /// <summary>
        /// The Elapsed event runs on a thread-pool thread, and the async poll it starts is not
        /// awaited.
        /// </summary>
        private void OnPollTimerElapsed(object sender, ElapsedEventArgs e)
        {
            PollTimerElapsed();
        }

        /// <summary>
        /// A ping, then the camera's whole state until one has arrived, and after that only its changes.
        /// </summary>
        private async void PollTimerElapsed()
        {
            // Every path, including the early returns, ends in the finally block that restarts the
            // timer.
            try
            {
                if (!await restHelper.PingAsync())
                {
                    // Prefix increment: the first and second failures are only counted, and the
                    // third and each one after it mark the camera lost. Example: fail, fail, fail
                    // gives 3, which clears hasFullState and IsConnected.
                    if (++failedPings >= MaxPings)
                    {
                        hasFullState = false;
                        restHelper.IsConnected = false;
                    }

                    return;
                }

                failedPings = 0;
                restHelper.IsConnected = true;
                // Asks for "state" while hasFullState is false and for "state/changes" after that.
                RayfinState state = await restHelper.GetStateAsync(!hasFullState);
                if (state == null)
                {
                    // No answer, or an empty one, leaves hasFullState as it was, so the next poll
                    // asks for the same kind of read.
                    return;
                }

                hasFullState = true;
                // The view models raise property changes that are bound to the UI, so the state is
                // applied through the dispatcher, with the RestHelper first.
                dispatcher.InvokeOrRun(() =>
                {
                    restHelper.Update(state);
                    SystemInfoVM.Update(state);
                    RayfinInput.Update(state);
                    RayfinControl.Update(state);
                    LEDSettings.Update(state);
                    LaserSettings.Update(state);
                    MultiSenseSettings.Update(state);
                    IMUVM.Update(state);
                    AuxDevicesVM0.Update(state);
                    AuxDevicesVM1.Update(state);
                    WhiteBalance.Update(state);
                    Network.Update(state);
                    rayfinTimeService.Update(state);
                    RayfinVideoOutput.Update(state);
                });
            }
            finally
            {
                pollTimer.Start();
            }
        }
    }
}

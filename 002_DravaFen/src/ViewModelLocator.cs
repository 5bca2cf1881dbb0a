/*
 * Builds the application's services and view models, registers many of them in the shared
 * SimpleIoc container, and exposes them as read-only properties for the views to bind to. The
 * constructor restores settings and subscribes messenger handlers for wizard, output, overlay and
 * graphic messages. It then creates the management, presentation-source, sign-in and hub services,
 * waits for sign-in validation, and reports the client's stream status either through a
 * registration manager or through sign-in events. Next it sets up time sources, default show
 * configurations, profiles, data definitions and logging, and queues most remaining start-up work
 * on the current thread's dispatcher, where it runs in the order queued. A handler on the main
 * window's Closing event stops servers and timers, disposes output destinations and saves state.
 */
using CommunityToolkit.Mvvm.Messaging;
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Features.DefinedData;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Core.Features.Messaging.Services;
using SoldeNia.Core.Models;
using SoldeNia.Nexus;
using SoldeNia.Standard.Inspections.Services;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Features.Eventing.ViewModels;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Licensing;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Infrastructure.Overlays;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Streaming.ViewModels;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Shared.AudioInput;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Toasts;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API;
using DravaFen.Features;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Channels;
using DravaFen.Features.Clients;
using DravaFen.Features.Cloud;
using DravaFen.Features.ClientIO;
using DravaFen.Features.Data;
using DravaFen.Features.Edge;
using DravaFen.Features.Eventing;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Grid;
using DravaFen.Features.Hub;
using DravaFen.Features.Inspector;
using DravaFen.Features.Location;
using DravaFen.MediaCaptureWizard;
using DravaFen.Features.MSAL;
using DravaFen.Features.Nexus;
using DravaFen.Features.Output;
using DravaFen.Features.Profiles;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using DravaFen.Features.Reconnection;
using DravaFen.Features.SettingsWindow;
using DravaFen.Features.Stills;
using DravaFen.Services;
using DravaFen.ViewModels;
using DravaFen.Views;
using SymeBex.DVR.Features.Encoding;
using SymeBex.DVR.ViewModels;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Overlay.ViewModels;
using SymeBex.Services;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DravaFen
{
    public partial class ViewModelLocator : ObservableObject
    {
        /// <summary>
        /// The shared Default container, so every registration made here is visible to all other
        /// users of SimpleIoc.Default. The constructor's guard also checks this container.
        /// </summary>
        private readonly SoldeNia.Core.Desktop.IOC.SimpleIoc ioc = SoldeNia.Core.Desktop.IOC.SimpleIoc.Default;
        private AccessCodeService accessCodeService;
        private ActivationService activationService;
        private SoldeNiaRecorder anomaly;
        private FenreRiaSource audioInput;
        private AudioInputVM audioInputVM;
        private InspectorAudioService audioService;
        private ConcurrentBag<SoldeNiaWriter> blackboxWriters;
        private ClientHubConnectionService clientHubConnectionService;
        private List<SoldeNiaRecorder> clipRecorders;
        private CompositeNexusTimeSource compositeNexusTimeSource;
        private CompositeTimeSource compositeTimeSource;
        private DataIOCollectionVM dataIOCollectionVM;
        private DataLogger dataLogger;
        private DataLoggingService dataLoggingService;
        private DataLoggingVM dataLoggingVM;
        private PathParsingService dataPathParsingService;
        private DataRoutingService dataRoutingService;
        private DataRoutingVM dataRoutingVM;
        private DataSelectionVM dataSelectionVM;
        private DataTimeSourceVM dataTimeSourceVM;
        private DataWizardService dataWizardService;
        private InspectionFilePickingService dialogFilePickingService;
        private ProjectPlanVM divePlanVM;
        private EdgeServerModel edgeServerModel;
        private EdgeServerVM edgeServerVM;
        private EdgeSourcesService edgeSourcesService;
        private EventCreationVM eventCreationVM;
        private EventFilteringVM eventFilteringVM;
        private ProjectDirectoryVM projectDirectoryVM;
        private EventsVM eventsVM;
        private FolderPickingService folderPickingService;
        private GlobalSettingsVM globalSettings;
        private GridService gridService;
        private GridVM gridVM;
        /// <summary>
        /// Exposed read-only through HasStartedLoggingIn; the constructor never assigns it, so it
        /// keeps its default of false there.
        /// </summary>
        private bool hasStartedLoggingIn;
        private DataRelayService inputRelay;
        private InspectorService inspectorService;
        /// <summary>
        /// Exposed read-only through IsInitializing; the constructor leaves it at its default
        /// value.
        /// </summary>
        private bool isInitializing;
        private LicenseService licenseService;
        private LocationService locationService;
        private MultiChannelEdgeOutputVM multiChannelEdgeOutputVM;
        private MultiInputReconnectionService multiInputReconnectionService;
        private MultiRayfinControlVM multiRayfinControlVM;
        private MultiRayfinRecordingVM multiRayfinRecordingVM;
        private MultiRayfinStillVM multiRayfinStillVM;
        private MultiWhiteBalanceVM multiWhiteBalanceVM;
        private ConcurrentBag<NexusTCPServer> nexusTCPServers;
        private OnvifCameraFinder onvifCameraService;
        private DataSelectionVM outputDataSelectionVM;
        private TransitionerService overlaysTransitioner;
        private ConcurrentBag<SCIPathSourceService> pathSourceServices;
        private ConcurrentBag<PathService> picturePathServices;
        private PictureTakingVM pictureTakingVM;
        /// <summary>
        /// Each entry groups a picture path view model with its picture-taking view model and its
        /// preview view model.
        /// </summary>
        private ConcurrentBag<(PicturePathVM, PictureTakingVM, PreviewVM)> pictureVMs;
        private PriorityVideoService priorityVideoService;
        private ProgressService progressService;
        private ProxyVM proxyVM;
        private RayfinControlVM rayfinControl;
        private RayfinDetectionService rayfinDetectionService;
        private ConcurrentBag<RDIService> rdiServices;
        private ConcurrentBag<SoldeNiaRecorder> recorders;
        private ConcurrentBag<SoldeNiaRecorderVM> recordingVMs;
        private TimedSettingsService settingsService;
        private SettingsWindowService settingsWindowService;
        private SignInVM signInVM;
        private SKUVM skuVM;
        private ConcurrentBag<SnapPreviewVM> snapItemVMs;
        private ConcurrentBag<EdgeSource> sources;
        private StreamLogInService streamLoginService;
        private StreamTransitionerService streamTransitionerService;
        private ConcurrentBag<SoldeNiaWriter> soldeNiaWriters;
        private ConcurrentBag<RecordingDirectorySyncService> syncServices;
        private ITimeSourceService timeSource;
        private TimeSourceVM timeSourceVM;
        private SubCUDPListener udpListener;
        private ValidationService validationService;
        private VideoScalingService videoScalingService;
        private ShowProjectHeaderOverlayVM projectHeaderOverlayVM;

        public RayfinRomService RomService { get; private set; }
        public DataWizardService DataWizardService => dataWizardService;
        public MultiRayfinControlVM MultiRayfinControlVM => multiRayfinControlVM;
        public RayfinUpdateVM RayfinUpdateVM { get; private set; }
        public EventCreationVM EventCreationVM => eventCreationVM;
        public DataRoutingService DataRoutingService => dataRoutingService;
        public OnvifCameraFinder OnvifCameraService => onvifCameraService;
        public DataIOCollectionVM DataIOCollectionVM => dataIOCollectionVM;
        public EventFilteringVM EventFilteringVM => eventFilteringVM;
        public ShowProjectHeaderOverlayVM ProjectHeaderOverlayVM => projectHeaderOverlayVM;
        public GridService GridService => gridService;
        public InspectionFilePickingService DialogFilePickingService => dialogFilePickingService;
        public LocationService LocationService => locationService;
        public GridVM GridVM => gridVM;
        public DataRoutingVM DataRoutingVM => dataRoutingVM;
        public ApplicationInfo AppInfo { get; private set; }

        public RayfinRentalAssets RayfinRentalAssets { get; private set; }

        public MultiRayfinStillVM MultiRayfinStillVM => multiRayfinStillVM;
        public InspectorService InspectorService => inspectorService;
        public ProgressService ProgressService => progressService;
        public ValidationService ValidationService => validationService;
        /// <summary>
        /// Starts empty. The constructor adds a single service, and the queued RTSP setup reaches
        /// that service through First.
        /// </summary>
        public List<RTSPConnectionService> RTSPConnectionServices { get; } = new List<RTSPConnectionService>();
        public StreamLogInService StreamLoginService => streamLoginService;

        /// <summary>
        /// Returns the value of the InspectorService property, which reads the inspectorService
        /// field.
        /// </summary>
        private InspectorService GetInspectorService()
        {
            return InspectorService;
        }

        public ProxyVM ProxyVM => proxyVM;
        public FolderPickingService FolderPickingService => folderPickingService;
        /// <summary>
        /// Returns IsConnectedToHub, which starts false and has a private setter.
        /// </summary>
        private bool GetIsConnectedToHub()
        {
            return IsConnectedToHub;
        }

        public DataTimeSourceVM DataTimeSourceVM => dataTimeSourceVM;
        public MultiInputReconnectionService MultiInputReconnectionService => multiInputReconnectionService;
        public DataSelectionVM DataSelectionVM => dataSelectionVM;
        public MultiRayfinRecordingVM MultiRayfinRecordingVM => multiRayfinRecordingVM;
        public LicenseService LicenseService => licenseService;

        public UpdateService UpdateService { get; private set; }

        /// <summary>
        /// Returns the value of the LicenseService property, which reads the licenseService field.
        /// </summary>
        private LicenseService GetLicenseService()
        {
            return LicenseService;
        }

        public MAPIService ManagementService { get; private set; }
        public MultiWhiteBalanceVM MultiWhiteBalanceVM => multiWhiteBalanceVM;
        public TimeSourceVM TimeSourceVM => timeSourceVM;
        public DataSelectionVM OutputDataSelectionVM => outputDataSelectionVM;
        public EdgeServerVM EdgeServerVM => edgeServerVM;
        public ProjectPlanVM DivePlanVM => divePlanVM;
        public ActivationService ActivationService => activationService;
        public DataLoggingVM DataLoggingVM => dataLoggingVM;
        public ProjectDirectoryVM ProjectDirectoryVM => projectDirectoryVM;
        public DataRelayService DataRelayService => inputRelay;
        public StreamFunctionsService StreamFunctionsService { get; private set; }
        public SignInVM SignInVM => signInVM;
        public EnvironmentService EnvironmentService { get; private set; }
        /// <summary>
        /// Starts false and can only be set inside the class; the constructor never changes it.
        /// </summary>
        public bool IsConnectedToHub { get; private set; } = false;
        public StreamTransitionerService StreamTransitionerService => streamTransitionerService;
        public bool IsInitializing => isInitializing;
        public RayfinDetectionService RayfinDetectionService => rayfinDetectionService;
        public SKUVM SKUVM => skuVM;
        public AccessCodeService AccessCodeService => accessCodeService;        
        public EventsVM EventsVM => eventsVM;
        public PriorityVideoService PriorityVideoService => priorityVideoService;
        public ClientHubConnectionService ClientHubConnectionService => clientHubConnectionService;
        public GlobalSettingsVM GlobalSettingsVM => globalSettings;
        public bool HasStartedLoggingIn => hasStartedLoggingIn;        
        public MultiChannelEdgeOutputVM MultiChannelEdgeOutputVM => multiChannelEdgeOutputVM;
        public AudioInputVM AudioInputVM => audioInputVM;
        public TransitionerService OverlaysTransitioner => overlaysTransitioner;        
        public SettingsWindowService SettingsWindowService => settingsWindowService;

        /// <summary>
        /// Performs all wiring in a fixed order. Later steps read service and view-model fields
        /// that this constructor never assigns itself, such as edgeSourcesService,
        /// dataLoggingService and globalSettings.
        /// </summary>
        public ViewModelLocator() : base()
        {
            // When the shared container already has MultiRoleFilterService registered, the
            // constructor returns at once. In that case this instance's fields and properties keep
            // their default values.
            if (ioc.IsRegistered<MultiRoleFilterService>()) return;

            // Each dispatcher interface gets its own factory that creates a DVRODispatcher. Both
            // are registered before settings are restored.
            ioc.Register<SoldeNia.WPF.Shared.Dispatch.IDispatcher>(() => new DVRODispatcher());
            ioc.Register<SoldeNia.WPF.Shared.Dispatch.IUiDispatcher>(() => new DVRODispatcher());
            // Settings are restored before any messenger handler below is registered, so no
            // message sent during the restore reaches those handlers.
            this.RestoreSettings();


            // WeakReferenceMessenger holds its recipients weakly, so these handlers fire only
            // while this locator is still referenced from somewhere else.
            WeakReferenceMessenger messenger = WeakReferenceMessenger.Default;
            messenger.Register<DVRReportNamePatternChanged>(this, (r, m) =>
            {
                // The new pattern joins the output's id-with-name and the pattern text, so "Out1"
                // and "_A" give "Out1_A". It uses the alternate parsing prefix that is current
                // when the message arrives.
                SymeBex.SubCUI.FileNamePatternModel.OutputReportNamePattern = new SymeBex.SubCUI.FileNamePatternModel($"{m.OutputIdWithName}{m.Pattern}", this.GlobalSettingsVM.AlternateDVROutputFileNameParsingPrefix);
            });

            messenger.Register<DVRFilterNameChanged>(this, (r, m) =>
            {
                SoldeNia.WPF.Infrastructure.Overlays.OverlayFilterNames.DVRFilterName = m.FilterName;
            });

            messenger.Register<DVRWizardOpened>(this, (r, m) =>
            {
                // Detection is paused on every wizard launch, before the launch type chooses
                // between frame grab, grid frame grab and the media capture wizard.
                this.RayfinDetectionService.Pause();
                if (m.LaunchType == DVRWizardOpened.WizardLaunchType.FrameGrabber)
                {
                    // The null-conditional skips the whole call, including reading
                    // SelectedPreview, when pictureTakingVM is null.
                    this.pictureTakingVM?.TakeFramegrabCommand.Execute(this.pictureTakingVM.SelectedPreview);
                } else if (m.LaunchType == DVRWizardOpened.WizardLaunchType.GridFramegrabber)
                {
                    this.multiChannelFramegrabberVM.TakePictureCommand.Execute(null);
                }
                else
                {
                    this.MediaCaptureService?.LaunchWizard();
                }
            });

            messenger.Register<DVRWizardClosed>(this, (r, m) =>
            {
                // Detection resumes only when the setting is on. With the setting off, the Pause
                // issued when the wizard opened stays in effect.
                if (this.GlobalSettingsVM.RayfinDetectionEnabled)
                {
                    this.RayfinDetectionService.Resume();
                }
            });

            messenger.Register<OutputAdded>(this, (r, m) => {
                // Both output handlers ignore the message content and pass the full, current
                // ExportedOutputs list.
                SymeBex.FenreRia.Utilities.IPUtilities.SoldeNiaOutputAdded(this.edgeSourcesService.ExportedOutputs);
            });

            messenger.Register<OutputRemoved>(this, (r, m) =>
            {
                SymeBex.FenreRia.Utilities.IPUtilities.SoldeNiaOutputRemoved(this.edgeSourcesService.ExportedOutputs);
            });

            messenger.Register<OSDTriggerMessage>(this, (r, m) =>
            {
                // The selected name is read before the switch because the warning branch uses it
                // to find sibling selections.
                string selectedDataSelectionName = this.DataSelectionVM.CurrentDataSelection.Name;
                object overlayTrigger = m.OverlayTrigger;
                string overlayName = m.OverlayName;
                string message = m.Message;
                string backupMessage = m.BackupMessage;
                string providedValue = m.ProvidedValue;
                string type = m.Type;

                // Cases are tried from top to bottom by runtime type. A trigger matching none of
                // the four overlay view model types, including a null trigger, falls to default,
                // which runs a named transition instead.
                switch (overlayTrigger)
                {
                    case ShowProjectHeaderOverlayVM overlayVM:
                        overlayVM.HideAfterBottomTimer(TimeSpan.FromSeconds(this.GlobalSettingsVM.PermanentOverlayDisplayTime));
                        break;
                    case ShowEventOverlayVM overlayVm:
                        overlayVm.TurnOnOverlayForTimerAndDisable(TimeSpan.FromSeconds(this.GlobalSettingsVM.PermanentOverlayDisplayTime));
                        break;
                    case InspectorOverlayVM overlayVm:
                        // The inspector overlay takes the current field value as its video path.
                        // It is then enabled and hidden before its background is rendered.
                        overlayVm.VideoPath = this.DataSelectionVM.CurrentDataSelection.Field.Value;
                        overlayVm.IsEnabled = true;
                        overlayVm.HideOverlay();

                        // The background render runs on a pool thread, and the handler does not
                        // wait for it. The coordinates overlay below works the same way after
                        // parsing the field value into coordinates.
                        _ = Task.Run(async () => await overlayVm.RenderBackgroundAsync());
                        break;
                    case CoordinatesOverlayVM overlayVm:
                        overlayVm.Coordinates = Coordinates.ParseCoordinatesFromString(DataSelectionVM.CurrentDataSelection.Field.Value);

                        overlayVm.IsEnabled = true;
                        overlayVm.HideOverlay();
                        _ = Task.Run(async () => await overlayVm.RenderBackgroundAsync());
                        break;

                    default:
                        // Both name comparisons ignore case. The video transition replaces message
                        // with the current field value. The warning transition does the same and
                        // then formats the value together with three sibling values.
                        if (overlayName.Equals(OverlayVMsNames.MachineLearningVideoTransition, StringComparison.OrdinalIgnoreCase))
                        {
                            message = DataSelectionVM.CurrentDataSelection.Field.Value;
                        }
                        else if (overlayName.Equals(OverlayVMsNames.MachineLearningWarningTransition, StringComparison.OrdinalIgnoreCase))
                        {
                            message = DataSelectionVM.CurrentDataSelection.Field.Value;
                            // Sibling selections are found by suffixing the current name; for
                            // "Cam1" these are "Cam1 Model Name", "Cam1 Certainty" and "Cam1
                            // Warning Key". First throws InvalidOperationException when any of
                            // them is absent.
                            string modelName = DataSelectionVM.DataSelections.First(d => d.Field.Name == $"{selectedDataSelectionName} Model Name").Field.Value;
                            string probability = DataSelectionVM.DataSelections.First(d => d.Field.Name == $"{selectedDataSelectionName} Certainty").Field.Value;
                            string warningResourceKey = DataSelectionVM.DataSelections.First(d => d.Field.Name == $"{selectedDataSelectionName} Warning Key").Field.Value;

                            // A null warning key becomes a single space before the message
                            // template is formatted.
                            if (warningResourceKey == null)
                            {
                                warningResourceKey = " ";
                            }

                            message = SoldeNia.WPF.Infrastructure.Logging.LogMessageBuilder.FormatAIWarningDataMessageTemplate(message, modelName, probability, warningResourceKey);
                        }

                        // Every name that reaches default ends here, so the transition shows the
                        // original message unless one of the two machine-learning names replaced
                        // it.
                        OverlayTransitioner transitioner = new OverlayTransitioner(message, overlayName, this.OverlaysTransitioner);
                        transitioner.TransitionTask();
                        break;
                }

                // An entry is logged when providedValue or backupMessage is non-empty. A trigger
                // that carries only message is displayed but not logged.
                if (!string.IsNullOrEmpty(providedValue) || !string.IsNullOrEmpty(backupMessage))
                {
                    // ID is the list count before the add, so IDs run 0, 1, 2 as long as the list
                    // only grows. Times come from the GPS source converted from GMT when
                    // IsGpsTimeUsed is set, and from the local clock otherwise. ProvidedValue
                    // falls back from providedValue to backupMessage to message; an empty
                    // providedValue with backupMessage "B" gives "B". BodyCamTime and TimeUTC get
                    // the current field value only for the watch data log type.
                    DataLog item = new DataLog()
                    {
                        ID = this.dataLoggingService.LoggerList.Count,
                        TimeString = this.dataLoggingService.IsGpsTimeUsed
                            ? this.timeSource.GpsTimeSource.CurrentTime.ToGregorianRepresentation(DravaFen.Features.Data.DataTimeSourceVM.TargetZone.FromGMT).ToString("HH:mm:ss")
                            : DateTime.Now.ToString("HH:mm:ss"),
                        DateString = this.dataLoggingService.IsGpsTimeUsed
                            ? this.timeSource.GpsTimeSource.CurrentTime.ToGregorianRepresentation(DravaFen.Features.Data.DataTimeSourceVM.TargetZone.FromGMT).ToString("MM/dd/yyyy")
                            : DateTime.Now.ToString("MM/dd/yyyy"),
                        ConfigInput = true,
                        SleuthScore = $"{this.dataLoggingService.CurrentPointValue}",
                        BackupDescription = !string.IsNullOrEmpty(backupMessage) ? backupMessage : message,
                        VideoType = overlayName,
                        ProvidedValue = !string.IsNullOrEmpty(providedValue) ? providedValue : !string.IsNullOrEmpty(backupMessage) ? backupMessage : message,
                        DataType = string.IsNullOrEmpty(type) ? "Log" : type,
                        BodyCamTime = DataLoggingService.Types.WatchdataLog == type ? DataSelectionVM.CurrentDataSelection.Field.Value : "",
                        TimeUTC = DataLoggingService.Types.WatchdataLog == type ? DataSelectionVM.CurrentDataSelection.Field.Value : ""
                    };
                    // The entry goes into three collections. Adding to the filtered collection
                    // raises the CollectionChanged handler attached further down, which calls
                    // dataLogger.UpdateLogList.
                    this.dataLoggingService.LoggerList.Add(item);
                    this.dataLoggingService.AllLogs.Add(item);
                    this.dataLoggingService.UpdateOverlayLogVM.FilteredLogsCollection.Add(item);
                    // While logging is on, the entry is stamped with the logging service's current
                    // time and the list is pushed once more after the stamp.
                    if (this.dataLogger.IsLogging)
                    {
                        item.SleuthTime = this.dataLoggingService.CurrentTime;
                        this.dataLogger.UpdateLogList();
                    }
                }
            });

            messenger.Register<SoldeNiaGraphicOverlayMessage>(this, (r, m) =>
            {
                // selectedvariable holds the selection's ToString text, not its Name, and case 1
                // later reuses the variable for a different value.
                string selectedvariable = this.DataSelectionVM.CurrentDataSelection.ToString();
                // SelectionID 0 hides the overlay, 1 shows coordinates or a detection graphic, and
                // 2 shows the raw field value. Any other ID does nothing.
                switch (m.SelectionID)
                {
                    case 0:
                        this.OverlaysTransitioner.HideOverlay();
                        break;
                    case 1:
                        // For "Video Filename" the field value is parsed into overlay coordinates
                        // and the case ends without touching the live text.
                        if (selectedvariable == "Video Filename")
                        {
                            this.DataIOCollectionVM.DataOverlays.Coordinates = Coordinates.ParseCoordinatesFromString(this.DataSelectionVM.CurrentDataSelection.Field.Value);
                            break;
                        }

                        // In every other case the value of the sibling "<name> Warning Key"
                        // selection, such as "Cam1 Warning Key" for "Cam1", is handed to the
                        // detection manager to produce the overlay text. First throws when that
                        // sibling is missing.
                        selectedvariable = this.DataSelectionVM.DataSelections
                            .First(d => d.Field.Name == $"{this.DataSelectionVM.CurrentDataSelection.Name} Warning Key").Field.Value;
                        this.DataIOCollectionVM.DataOverlays.LiveOverlayText = this.DataIOCollectionVM.DetectionManager.ReportGraphic(selectedvariable);
                        break;
                    case 2:
                        this.DataIOCollectionVM.DataOverlays.LiveOverlayText = this.DataSelectionVM.CurrentDataSelection.Field.Value;
                        break;
                }
            });

            // Initial Setup
            ManagementService = new MAPIService(false, DravaFenInfo.EdgeServiceProtocol + DravaFenInfo.EdgeServiceUri, DravaFenInfo.EdgeServicePort, new StreamClientInfo() { ClientName = DravaFenInfo.ClientName, SoftwareVersion = new DravaFenInfo().Version });

            // Both factories return the types' Instance members rather than creating new objects.
            ioc.Register<SymeBex.Messaging.Interfaces.IMessageRouter>(() => SymeBex.Messaging.Models.MessageRouter.Instance);
            ioc.Register<SoldeNia.WPF.Infrastructure.Logging.ILogger>(() => SoldeNiaLogger.Instance);

            // The lambda reads ManagementService each time it is called, so resolving MAPIService
            // returns whatever the property holds at that moment.
            ioc.Register(() => ManagementService);

            // This client description is separate from the one given to MAPIService. It starts in
            // the Settings state with the API port, and the sign-in branches below fill in its
            // status, state, address and outbound connections.
            StreamClientInfo streamClientInfo = new StreamClientInfo() { ClientName = DravaFenInfo.ClientName, SoftwareVersion = new DravaFenInfo().Version, State = StreamClientInfo.States.Settings, Port = DravaFenInfo.API_PORT };
            // Three named servers, Edge, Control and Replay, are each paired with the URL string
            // their service reports.
            PresentationSourcesService presentationSourcesService = new PresentationSourcesService(new List<ServerId> { new ServerId("Edge", ManagementService.GetEdgeUrl()), new ServerId("Control", ClientHubConnectionService.FindControlURIString()), new ServerId("Replay", ClientHubConnectionService.FindReplayURIString()) }, streamClientInfo);
            var presentationSources = new ObservableCollection<PresentationSources>();
            // Loading runs in the background into the collection registered next, so a consumer
            // may first see that collection empty and then watch it fill.
            presentationSourcesService.LoadAndRegisterSourcesInBackground(presentationSources);

            ioc.Register(() => presentationSources);
            SignInService signInService = new SignInService();
            ioc.Register(() => signInService);
            this.CreateParts(presentationSourcesService, signInService);

            this.APIServer = new APIServer();
            // APIServer exists before the licence service's ApplicationCallsServer call. The
            // Closing handler later cancels the server's token source.
            LicenseService.ApplicationCallsServer();

            // The main hub connection is requested before sign-in validation and before HubService
            // is built further down, because HubService takes its HubConnection from
            // ClientHubConnectionService.
            this.CreateClientHubConnection();

            // aapi may be null; the debug line tolerates that. Further down, a null aapi gives the
            // HubService a null connection.
            Uri aapi = ManagementService.GetReceptionEndpoint(DataRoutingsManagerVM.AAPI);
            System.Diagnostics.Debug.WriteLine($"ML Protobuf program started up! trying to connect to {aapi?.AbsoluteUri}");
            APPMessageService appMessage = APPMessageService.Instance;

            DataTimeSourceVM.AAPIUri = aapi;

            // The constructor blocks here until sign-in validation finishes. Starting the call
            // through Task.Run puts it on a pool thread, so its continuations do not need the
            // thread that is waiting.
            SoldeNia.Standard.Models.ValidationResult validRes = Task.Run(() => signInService.ValidateFromIDPAsync()).GetAwaiter().GetResult();
            // On success, the status comes from the validation result and the client is registered
            // with the status listener. On failure, the client info is filled from the licence
            // service and kept current through sign-in events.
            if (validRes.IsValid)
            {
                streamClientInfo.Status = validRes.StatusMessage;
                streamClientInfo.OutboundConnections = [.. this.edgeSourcesService.ExportedOutputs.Where(o => o.Item2 is not null).Select(o => $"{o.Item1}:{(o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.SRT ? "SRT" : o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.RTSP ? "RTSP" : "UDP")}://{o.Item2.Stream?.OutputURI}:{o.Item2.Stream?.IncomingPort}")];
                StreamRegistrationManager registrationManager = new StreamRegistrationManager();
                var ep = ManagementService.GetReceptionUri(DataRoutingsManagerVM.StatusListener);

                // Status pushed back by the registration manager goes to
                // registration_OnStatusReceived. That method forwards it together with the
                // previews, the API server and the outputs.
                registrationManager.OnStatusReceived += registration_OnStatusReceived;

                // Connection and registration run on the thread pool without being awaited, so the
                // constructor continues immediately.
                _ = Task.Run(async () => await registrationManager.ConnectAndRegisterAsync(ep.Host, ep.Port, streamClientInfo));
            }
            else
            {
                // One handler serves error, success and connection-closed notifications. It logs
                // the status and then updates the client info on the UI thread through
                // Dispatcher.Invoke, which waits until that update is done.
                void reportStatus(object? s, string status)
                {
                    ioc.GetService<ILogger>().LogEvent(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.AppEvent, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Info, $"Status {status}");
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The pattern strips any run of non-digit characters at the end of
                        // IDPValidation, so "abc123xyz" becomes "abc123" and a value ending in a
                        // digit is kept whole. The outbound list below uses this stripped value as
                        // the host in place of each stream's OutputURI.
                        streamClientInfo.IP = Regex.Replace(LicenseService.IDPValidation, "[^0-9]*$", "");
                        streamClientInfo.OutboundConnections = [.. this.edgeSourcesService.ExportedOutputs.Where(o => o.Item2 is not null).Select(o => $"{o.Item1}:{(o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.SRT ? "SRT" : o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.RTSP ? "RTSP" : "UDP")}://{Regex.Replace(LicenseService.IDPValidation, "[^0-9]*$", "")}:{o.Item2.Stream?.IncomingPort}")];
                        streamClientInfo.Status = status;
                        // Any status text starting with "Error:" sets the Error state; every other
                        // text, success included, sets Idle.
                        if (status.StartsWith("Error:"))
                        {
                            streamClientInfo.State = StreamClientInfo.States.Error;
                        }
                        else
                        {
                            streamClientInfo.State = StreamClientInfo.States.Idle;
                        }
                    });
                }

                // All three events share reportStatus, so the most recent event decides the status
                // and state shown.
                signInService.ValidationError += reportStatus;
                signInService.ValidationSuccess += reportStatus;
                signInService.ConnectionClosed += reportStatus;

                // The validation callback also hands its updates to the UI thread. Unlike
                // reportStatus, it always sets Idle and takes its text from
                // ValidationErrorMessage.
                _ = Task.Run(() => LicenseService.DispatchValidation((s, e) =>
                {
                    ioc.GetService<ILogger>().LogEvent(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.AppEvent, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Info, $"Status {signInService.ValidationErrorMessage}");
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        streamClientInfo.IP = Regex.Replace(LicenseService.IDPValidation, "[^0-9]*$", "");
                        streamClientInfo.OutboundConnections = [.. this.edgeSourcesService.ExportedOutputs.Where(o => o.Item2 is not null).Select(o => $"{o.Item1}:{(o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.SRT ? "SRT" : o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.RTSP ? "RTSP" : "UDP")}://{Regex.Replace(LicenseService.IDPValidation, "[^0-9]*$", "")}:{o.Item2.Stream?.IncomingPort}")];
                        streamClientInfo.Status = signInService.ValidationErrorMessage;
                        streamClientInfo.State = StreamClientInfo.States.Idle;
                    });
                }));

                // The same fields are set synchronously here, so the client info already holds an
                // address, an outbound list, a message and the Idle state before any event or
                // callback arrives.
                streamClientInfo.IP = Regex.Replace(LicenseService.IDPValidation, "[^0-9]*$", "");
                streamClientInfo.OutboundConnections = [.. this.edgeSourcesService.ExportedOutputs.Where(o => o.Item2 is not null).Select(o => $"{o.Item1}:{(o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.SRT ? "SRT" : o.Item2.Stream?.OutputProtocol == SymeBex.FenreRia.Models.StreamFormats.RTSP ? "RTSP" : "UDP")}://{Regex.Replace(LicenseService.IDPValidation, "[^0-9]*$", "")}:{o.Item2.Stream?.IncomingPort}")];
                streamClientInfo.Status = signInService.ValidationErrorMessage;
                streamClientInfo.State = StreamClientInfo.States.Idle;
            }



            SoldeNia.WPF.Infrastructure.Settings.JSONFileCRUD jsonCrud = new();
            // The fallback time source is set up before the TimeSourceType check, so it is in
            // place whether or not the Nexus branch runs. That check compares against "Nexus"
            // exactly, case included.
            this.FallBackToDelayTimeSource();
            // Now start up the Nexus server
            if (this.GlobalSettingsVM.TimeSourceType == "Nexus")
            {
                var nexusSource = new NexusTimeSource();
                compositeNexusTimeSource.AddPrimarySource(nexusSource);

                // The assignment expression stores the listener in
                // NexusTimeSourceSelectionService.Selected and adds that same listener to
                // nexusTCPServers.
                nexusTCPServers.Add(NexusTimeSourceSelectionService.Selected = nexusSource.NexusServerListener(""));
                LicenseService.StartNexusSuccessOrFailureTimers(this.timeSource.NexusTimeSource);
                // State polling starts only when the management service reports the NEXUS_WRITELOG
                // command, which is passed as its integer value.
                if (ManagementService.HasDrive((int)MAPIMessages.Commands.NEXUS_WRITELOG))
                {
                    LicenseService.StartStatePolling(10000); // every 10s
                }
            }

            this.timeSourceVM.AddTimeSource(this.timeSource);

            accessCodeService = new AccessCodeService();

            // Profiles are stored through an auto-incrementing wrapper around the same
            // JSONFileCRUD that later serves data definitions, data IO and the saves made at
            // shutdown.
            SoldeNia.WPF.Infrastructure.Settings.AutoIncrementCRUD<SoldeNia.Core.Features.Client.Profile> crud = new(jsonCrud);

            // Setup loading profiles
            ProfileService profileService = new(crud);

            // With no stored profiles, four default show configurations are added. They differ
            // only in name and color number, and all get the same waveform settings value and the
            // current time-source settings model.
            if (profileService.Profiles.Count == 0)
            {
                // The reset model gets 0 when the selected audio input has fewer than 3 channels
                // and 3 otherwise, so 2 channels give 0 and 8 give 3. The settings below limit
                // pages to the range 2 to 10.
                WaveformPlotModel waveformPlot = WaveformPlotModel.SetupResetModel(this.AudioInputVM.SelectedAudioInput.MaxChannels < 3 ? 0 : 3);

                WaveformGraphSettings waveformSettings = new()
                {
                    WaveformPlotModel = waveformPlot,
                    MinPage = 2,
                    MaxPage = 10
                };
                ShowConfiguration.AddShowConfiguration(new()
                {
                    ShowName = "Normal Mode",
                    Channel = this.AppInfo.Channel,
                    Color = 5,
                    WaveformGraphSettings = waveformSettings,
                    DataTimeSourceSettings = this.DataTimeSourceVM.SettingsModel
                });
                ShowConfiguration.AddShowConfiguration(new()
                {
                    ShowName = "Monochrome 1",
                    Channel = this.AppInfo.Channel,
                    Color = 6,
                    WaveformGraphSettings = waveformSettings,
                    DataTimeSourceSettings = this.DataTimeSourceVM.SettingsModel
                });
                ShowConfiguration.AddShowConfiguration(new()
                {
                    ShowName = "Monochrome 2",
                    Channel = this.AppInfo.Channel,
                    Color = 7,
                    WaveformGraphSettings = waveformSettings,
                    DataTimeSourceSettings = this.DataTimeSourceVM.SettingsModel
                });
                ShowConfiguration.AddShowConfiguration(new()
                {
                    ShowName = "High Noon",
                    Channel = this.AppInfo.Channel,
                    Color = 9,
                    WaveformGraphSettings = waveformSettings,
                    DataTimeSourceSettings = this.DataTimeSourceVM.SettingsModel
                });
            }

            // Without an AAPI reception endpoint the hub service gets null instead of the main hub
            // connection. The value is also null when MainHubConnection is null.
            HubConnection? clientHub = aapi == null ? null : this.ClientHubConnectionService.MainHubConnection?.HubConnection;
            SoldeNia.Core.Features.Hub.HubService hub = new SoldeNia.Core.Features.Hub.HubService(clientHub);
            ioc.Register<SoldeNia.Core.Features.Hub.HubService>(() => hub);

            // The subscription is made before the default profile is selected just below, so that
            // selection already happens with the hub methods attached.
            profileService.SubscribeToProfileChanges(hub.CurrentHubMethods);

            profileService.SelectedProfile = ProfileService.DefaultProfile;

            ioc.Register(() => profileService);
            ioc.Register(() => crud);

            // The title reads "<client name> Version <version> Build <build date>". The window is
            // shown before data IO, data definitions and channel parts are built.
            Application.Current.MainWindow.Title = $"{DravaFenInfo.ClientName} Version {AppInfo.Version} Build {AppInfo.BuildDate}";
            Application.Current.MainWindow.Show();


            // The ??= operator builds the collection view model only when none exists yet, using
            // the shared jsonCrud and both selection view models.
            dataIOCollectionVM ??= new DataIOCollectionVM(jsonCrud, this.DataSelectionVM, this.OutputDataSelectionVM);
            // The saved communicators, as the data inputs and outputs made them once.
            Tuple<Type, string, ICommunicator>[] communicationInputs = dataIOCollectionVM.SavedNames.Where(c => dataIOCollectionVM.Contains(c.Key)).Select(c => new Tuple<Type, string, ICommunicator>(c.Key.GetType(), c.Value, c.Key)).ToArray();
            Tuple<Type, string, ICommunicator>[] communicationOutputs = dataIOCollectionVM.SavedNames.Where(c => dataIOCollectionVM.Outputs.Contains(c.Key)).Select(c => new Tuple<Type, string, ICommunicator>(c.Key.GetType(), c.Value, c.Key)).ToArray();

            DefinedDataRepo definedDataRepo = new(jsonCrud);
            // Setup defined datas stuff
            DataDefiningService dataDefiningService = new(definedDataRepo, definedDataRepo);
            // The same repository is registered under its interface and under its concrete type,
            // and the defining service receives it for both of its constructor parameters.
            ioc.Register<IDefinedDataRepo>(() => definedDataRepo);
            ioc.Register<DefinedDataRepo>(() => definedDataRepo);
            DataDefinitionParsingService dataDefinitionParsingService = new();

            // The settings restored first are told again once what follows them listens.
            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() => this.GlobalSettingsVM.AlternateDVROutputFileNameParsingPrefix = this.GlobalSettingsVM.AlternateDVROutputFileNameParsingPrefix);

            // The update strategy is set up from the dispatcher queue, so RayfinUpdateVM must be
            // set by the time that queue reaches this item.
            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                this.RayfinUpdateVM.SetupUpdateStrategyAndInitialPath(jsonCrud);
            });

            // Setup timer messaging for licensing

            _ = Task.Run(() => LicenseService.TriggerTimeCheck());
            // Both licence checks start on the thread pool without being awaited. Neither blocks
            // the constructor, and their relative order is not fixed.
            _ = Task.Run(() => LicenseService.TriggerFunctionalityCheck());

            // When Application.Current is null the toaster gets a null dispatcher.
            ToasterService toaster = new(Application.Current?.Dispatcher);


            // The routing service is created with the hub before CreateChannelParts, which
            // receives the same hub, repository and defining service.
            dataRoutingService = new DataRoutingService(hub);
            this.CreateChannelParts(jsonCrud, definedDataRepo, hub, dataDefiningService);

            // Global settings are applied on a pool thread. On an exception, the catch logs the
            // stack trace and sets applySettingsError instead of faulting the task, so the
            // continuation always runs and the flag alone carries the failure.
            bool applySettingsError = false;
            Task.Run(async () =>
            {
                try
                {
                    await this.GlobalSettingsVM.ApplyGlobalSettingsAsync(hub);
                }
                catch (Exception e)
                {
                    this.ioc.Get<ILogger>().LogMessage(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.Causality, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Warning, e.StackTrace, "Error applying global settings");
                    applySettingsError = true;
                }
            }).ContinueWith(task =>
            {
                _ = Application.Current?.Dispatcher.InvokeAsync(() =>
                {
                    // After a failure the location service stays unset, so LocationService returns
                    // null, and no default plugins are added.
                    if (applySettingsError) return;
                    locationService = new(GlobalSettingsVM);

                    // An empty plugin list gets one input plugin and one output plugin; with at
                    // least one plugin present, nothing is added.
                    if (this.GlobalSettingsVM.Plugins.Count == 0)
                    {
                        this.GlobalSettingsVM.AddInputPlugin();
                        this.GlobalSettingsVM.AddOutputPlugin();
                    }
                });
            });

            // The output selections are reset to exactly three entries, Time, Seconds Data and
            // Date, in that order, whatever they held before.
            this.OutputDataSelectionVM.DataSelections.Clear();
            this.OutputDataSelectionVM.DataSelections.Add(DataSelectionVM.NewDataSelection("Time"));
            this.OutputDataSelectionVM.DataSelections.Add(DataSelectionVM.NewDataSelection("Seconds Data"));
            this.OutputDataSelectionVM.DataSelections.Add(DataSelectionVM.NewDataSelection("Date"));

            // Every change to the filtered log collection, including adds from the overlay trigger
            // handler, makes the data logger refresh its list.
            dataLoggingService.UpdateOverlayLogVM.FilteredLogsCollection.CollectionChanged
                += (sender, e) => {
                    dataLogger.UpdateLogList();
                };

            // The async lambda yields at its await, so everything after the crop settings load
            // runs in a later dispatcher turn than the SKU overlay and the streaming
            // prerequisites.
            _ = Dispatcher.CurrentDispatcher.InvokeAsync(async () =>
            {
                skuVM.SetShowOverlay(GlobalSettingsVM.ShowOBSBrowserSKU);

                // Loading video prerequisites
                StreamCheck streamCheck = new();
                streamCheck.LoadStreamingPrequisites();

                SoldeNia.Standard.Settings.VMSettingsModel cropOverlayVMSettings = new() { Name = this.ProxyVM.CropOverlayVM.Name };
                await this.ProxyVM.CropOverlayVM.LoadTabularSettingsVMAsync(cropOverlayVMSettings);

                _ = Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    // The overlay's first X position is the crop X shifted right by the collapsed
                    // sidebar width; X 100 with a sidebar width of 48 gives 148. Y is copied
                    // unchanged. The nested InvokeAsync queues this behind any work already
                    // waiting on the dispatcher.
                    ioc.GetService<DataIOCollectionVM>().ObsGraphicOverlayApiHandler.OverlayPositions.XPos1 = cropOverlayVMSettings.X + this.ProxyVM.Sidebar.SidebarWidthCollapsed;
                    ioc.GetService<DataIOCollectionVM>().ObsGraphicOverlayApiHandler.OverlayPositions.YPos1 = cropOverlayVMSettings.Y;
                });

                // Each exported output is written to the same EdgeSource property in turn, so the
                // loader ends up with the last output's source. With no outputs, the property
                // keeps its previous value.
                foreach (var source in edgeSourcesService.ExportedOutputs)
                {
                    ioc.GetService<DataIOCollectionVM>().ObsGraphicOverlayApiHandler.ObsLoaderVM.EdgeSource = source.Item2;
                }

                // These three caching flags are turned on at the end of this queued block, after
                // the crop settings load has completed.
                this.GlobalSettingsVM.CacheShowSettings = true;
                this.DataTimeSourceVM.CacheTimeSettings = true;
                this.multiWhiteBalanceVM.CacheAdjustmentSettings = true;

            });

            // The lambda reads streamLoginService when the service is resolved, so callers get the
            // field's value at that moment, not its value at registration.
            ioc.Register<DravaFen.Services.StreamLogInService>(() => streamLoginService);

            // Starts the logging timer with the configured interval. A null DefaultPath keeps the
            // logger's current write path. The project header overlay is filled from global
            // settings.
            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                // Starting timers for logging
                dataLoggingService.StartTimer(this.GlobalSettingsVM.LoggingInterval);
                // getting default logging location
                dataLogger.WritePath = dataLoggingVM.DefaultPath ?? dataLogger.WritePath;
                // An event name that is empty or whitespace gives an empty prefix; otherwise the
                // event name is used as it is.
                dataLogger.PrefixName = !string.IsNullOrWhiteSpace(this.GlobalSettingsVM.EventName)
                    ? this.GlobalSettingsVM.EventName
                    : string.Empty;

                projectHeaderOverlayVM.ProjectName = this.GlobalSettingsVM.EventName;
                projectHeaderOverlayVM.Location = this.GlobalSettingsVM.Location;
                projectHeaderOverlayVM.Client = this.GlobalSettingsVM.Client;
            });

            // The main comms output is set to SRT unconditionally, before any default video
            // profile is loaded into its MPEG settings.
            this.edgeSourcesService.MainCommsOutputSource.Stream.OutputProtocol = SymeBex.FenreRia.Models.StreamFormats.SRT;
            // A blank profile name leaves both the static default and the MPEG settings untouched.
            // Otherwise the profile starts loading without being awaited.
            if (!string.IsNullOrWhiteSpace(this.GlobalSettingsVM.DefaultVideoSettingsProfile))
            {
                DravaFen.ViewModels.VideoSettingsVM.DefaultProfileName = this.GlobalSettingsVM.DefaultVideoSettingsProfile;
                _ = this.edgeSourcesService.MainCommsOutputSource.Stream.MPEGVideoSettings.LoadProfileAsync(this.GlobalSettingsVM.DefaultVideoSettingsProfile);
            }

            // Global settings caching is turned on here, while show settings caching waits for the
            // queued block above.
            this.GlobalSettingsVM.CacheGlobalSettings = true;

            // From here on the list holds a single service, and the queued setup below reaches it
            // through First.
            this.RTSPConnectionServices.Add(new RTSPConnectionService());

            // InvokeAsync calls at the same priority run in the order queued, so priority videos
            // are assigned before the RTSP check, the grid layout load and the TCP server launch.
            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() => this.PriorityVideoService.AssignPriorityVideos());
            // The network input replays its address once the videos are assigned, only on a channel the licence activates.
            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() => videos[0].IsActive ? this.RTSPConnectionServices.First().SetupRTSPConnectionAsync() : Task.CompletedTask);
            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() => this.GridService.LoadInitialLayout());

            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                dataLoggingVM.LaunchTCPServer();
            });


            // The control URI is read now, outside the queued block, so the lambda below captures
            // a fixed string.
            string controlURI = ManagementService.GetReceptionUri(DataRoutingsManagerVM.ControlAPI).ToString();

            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                // The picture path comes from a sync service built over the single picture source.
                // The name pattern joins the filename pattern and the image postfix with an
                // underscore, so "dive" and "jpg" give "dive_jpg".
                string combinedPath = new SyncRecordingService([dataIOCollectionVM.PictureURIPathSource]).CombinedPath;
                string pictureNamePattern = $"{dataIOCollectionVM.PictureURIPathSource.FilenamePattern}_{dataIOCollectionVM.PictureURIPathSource.ImagePostfix}";
                SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.InitJPGStart(combinedPath, pictureNamePattern, dataIOCollectionVM.PictureURIPathSource);

                // AAPIBaseURI is set whenever controlURI is non-empty; the branches below set it
                // again to the same value.
                if (!string.IsNullOrEmpty(controlURI))
                {
                    SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.AAPIBaseURI = controlURI;
                }

                // Each data change from the live feed is copied field by field into the tagged
                // data shown by the logging view model.
                SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.OnDataChanged += (date, time, telemlat, telemlon, livedata) => {
                    dataLoggingVM.TaggedData.Date = date;
                    dataLoggingVM.TaggedData.Time = time;
                    dataLoggingVM.TaggedData.TelemLat = telemlat;
                    dataLoggingVM.TaggedData.TelemLon = telemlon;
                    dataLoggingVM.TaggedData.LiveData = livedata;
                };

                // With the data server enabled, the server is launched and the feed is marked not
                // independent. Otherwise a non-empty controlURI marks the feed independent, and
                // with neither condition IsIndependent is left as it is.
                if (SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.EnableDataServer)
                {
                    SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.LaunchDataServer();

                    if (!string.IsNullOrEmpty(controlURI))
                    {
                        SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.AAPIBaseURI = controlURI;
                    }

                    SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.IsIndependent = false;
                }
                else if (!string.IsNullOrEmpty(controlURI))
                {
                    SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.AAPIBaseURI = controlURI;
                    SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.IsIndependent = true;
                }

                // The indexer is called with a named argument, and the enum's ToString gives its
                // member name, "FromGPS", as the key.
                SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.DateIsPreReleaseActive = dataIOCollectionVM.ObsGraphicOverlayApiHandler.OverlayVisibleClocks.DateIsPRActive[selected_item_Name: DravaFen.Features.Data.DataTimeSourceVM.TargetZone.FromGPS.ToString()];

                // A start-up entry of the user event type is logged with the same ID and time
                // rules as overlay-triggered entries. The logging settings are saved afterwards.
                dataLoggingService.LoggerList.Add(new DataLog()
                {
                    ID = dataLoggingService.LoggerList.Count,
                    TimeString = dataLoggingService.IsGpsTimeUsed
                        ? timeSource.GpsTimeSource.CurrentTime.ToGregorianRepresentation(DravaFen.Features.Data.DataTimeSourceVM.TargetZone.FromGMT).ToString("HH:mm:ss")
                        : DateTime.Now.ToString("HH:mm:ss"),
                    DateString = dataLoggingService.IsGpsTimeUsed
                        ? timeSource.GpsTimeSource.CurrentTime.ToGregorianRepresentation(DravaFen.Features.Data.DataTimeSourceVM.TargetZone.FromGMT).ToString("MM/dd/yyyy")
                        : DateTime.Now.ToString("MM/dd/yyyy"),
                    ConfigInput = true,
                    SleuthScore = $"{dataLoggingService.CurrentPointValue}",
                    DataType = DataLoggingService.Types.UserEventLog
                });

                dataLoggingVM.SaveSettings();
            });

            _ = Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                // The Closing handler is attached from the dispatcher queue, and only when an
                // Application exists.
                if (Application.Current is not null)
                {
                    Application.Current.MainWindow.Closing += (s, e) =>
                    {
                        // Cancellation, server stops and logout run synchronously inside Closing,
                        // before the window finishes closing.
                        dataLogger.CancelToken();
                        SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.DataServer?.StopServer();
                        rayfinDetectionService.Cancel();
                        validationService.Cancel();
                        this.signInVM.SignIn.LogoutCommand.Execute(null);
                        this.LicenseService?.CloseServer();

                        // This block is queued from within Closing, so it runs after the handler
                        // returns. It disposes each edge output's destinations where they exist,
                        // stops the relay thread, and saves the data selections, the UDP input
                        // port, the grid timer state and the timed settings.
                        _ = Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                        {
                            this.MultiChannelEdgeOutputVM.EdgeOutputs.ForEach(e =>
                            {
                                if (e.Destinations is not null)
                                {
                                    e.Destinations.Dispose();
                                }
                            });
                            inputRelay.StopThread();
                            jsonCrud.UpdateJSONFileLog(dataSelectionVM.JSONKeyValuePairs);
                            jsonCrud.UpdateJsonFile<UDPDataFile>(new UDPDataFile() { UDPInputPort = udpListener.ListeningPort });
                            this.gridVM.StopTimerIfSleuthActive();
                            this.settingsService.Save();
                        });

                        // The grid layout is saved as the startup layout only when the layout
                        // allows it and the preview startup settings ask for saving on close.
                        if (this.gridVM.GridLayout.CanSaveStartup && this.ProxyVM.Settings.AppSettings.PreviewStartup.SaveProfileOnClose)
                        {
                            this.gridVM.SaveGridLayoutAsStartup();
                        }

                        // The API server's token source and the reconnection service are stopped
                        // after the save work has been queued. Each stills entry then has its
                        // scheduler stopped and its token cancelled.
                        this.APIServer.CancellationTokenSource.Cancel();
                        this.multiInputReconnectionService.Close();

                        foreach (var item in this.stillsVMs)
                        {
                            item.Item2.StopScheduler();
                            item.Item2.CancellationTokenSource.Cancel();
                        }
                    };
                }
            });
        }

        /// <summary>
        /// Forwards registration status to the overload that takes more parameters, but only while
        /// ManagementService is set; otherwise the status is dropped.
        /// </summary>
        private void registration_OnStatusReceived(object? s, ClientRegistrationVM vm)
        {
            if (ManagementService is not null)
            {
                // Only the StreamOutput half of each exported pair is passed on, as an array taken
                // at the moment the status arrives.
                StreamOutput[] outputs = this.ExportedOutputs.Select(e => e.Item2).ToArray();
                registration_OnStatusReceived(s, vm, this.getPreviewCollection(), this.getPreviewStreaming(), this.APIServer, this.ManagementService, outputs, this.ioc.GetService<SignInVM>().SignIn);
            }
        }

        private void CreateClientHubConnection()
        {
            var ep = ManagementService.GetReceptionUri(DataRoutingsManagerVM.ClientHubConnection);

            // Invoke runs the creation synchronously on the application's UI thread and returns
            // its result, which is discarded.
            _ = System.Windows.Application.Current.Dispatcher.Invoke(() => this.ClientHubConnectionService.CreateMainHubConnection($"http://{ep.Host}:{ep.Port}/{DataRoutingsManagerVM.ClientHubConnection}", null));
        }
    }
}

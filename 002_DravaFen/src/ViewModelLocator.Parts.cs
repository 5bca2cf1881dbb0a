/*
 * Builds the locator's parts in two passes that share fields across the partial class.
 * RestoreSettings must run first, because Keep reads the settings service it resolves. CreateParts
 * then builds the services and one PriorityVideo per licensed input. CreateChannelParts needs the
 * time source, the repository and the hub, and fills in each channel's recorders, stills and
 * capture parts. Many lists here are built in channel order, so index i, ID − 1 and videos[i] all
 * name the same channel; Active and every ID − 1 lookup rely on that. Most results are held in
 * fields or registered in the container as factories, and some are created only for their
 * subscriptions.
 */
using System.Collections.ObjectModel;
using System.IO;
using MPLATFORMLib;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Features.DefinedData;
using SoldeNia.Core.Features.Hub;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Features.DataLogging;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Features.Eventing.ViewModels;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.Projects.Persistence;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Toasts;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API;
using SymeBex.Overlay.ViewModels.Overlays;
using DravaFen.Features.Signalling;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Blackbox;
using DravaFen.Features.Channels;
using DravaFen.Features.ClientIO;
using DravaFen.Features.Clients;
using DravaFen.Features.CloudDVR;
using DravaFen.Features.Data;
using DravaFen.Features.Edge;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Grid;
using DravaFen.Features.Hub;
using DravaFen.Features.Inspector;
using DravaFen.Features.MSAL;
using DravaFen.Features.Output;
using DravaFen.Features.Projects;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Reconnection;
using DravaFen.Features.Recording;
using DravaFen.Features.RTSPOutput;
using DravaFen.Features.Stills;
using DravaFen.Features.VideoOutput;
using DravaFen.MediaCaptureWizard;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.DVR.Services;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.Overlay.ViewModels;
using SymeBex.Zeroconf;
using Microsoft.AspNetCore.SignalR.Client;
using System.Windows;
using DravaFen.API.Interfaces;
using DravaFen.Features;
using DravaFen.Features.Cloud;
using DravaFen.Features.Eventing;
using DravaFen.Features.Nexus;
using DravaFen.Features.SettingsWindow;
using SoldeNia.Nexus;
using SoldeNia.Standard.Inspections.Services;
using SoldeNia.WPF.Infrastructure.Licensing;
using SoldeNia.WPF.Infrastructure.Streaming.ViewModels;
using SoldeNia.WPF.Infrastructure.Versioning;
using SymeBex.DVR.Models;
using SymeBex.DVR.ViewModels;

namespace DravaFen
{
    /// <summary>
    /// The parts of the program that the locator creates before its constructor's body uses them:
    /// first the services and each channel's inputs and outputs, then, once the data repository and
    /// the hub exist, each channel's recorder, stills, time-dependent parts, the grid and the
    /// inspector, registered in the container for whoever resolves them (views and the API server).
    /// </summary>
    public partial class ViewModelLocator
    {
        /// <summary>
        /// One dispatcher and one logger instance are handed to every part built here.
        /// </summary>
        private readonly IDispatcher dispatcher = new DVRODispatcher();
        private readonly ILogger logger = SoldeNiaLogger.Instance;
        private IDialogService dialog;
        private SettingsService settings;
        private PresentationSourcesService presentations;
        /// <summary>
        /// One PriorityVideo per licensed input, holding IDs 1 to N in order, so videos[i] has ID i
        /// + 1.
        /// </summary>
        private PriorityVideo[] videos;
        private MultiChannelFramegrabberVM multiChannelFramegrabberVM;

        public APIServer APIServer { get; private set; }

        /// <summary>
        /// The network stats of the first channel's path to the server it names.
        /// </summary>
        public NetworkStatsSelectionService NetworkStatsSelectionService { get; private set; }

        public DataMatchVM DataMatchVM { get; private set; }

        /// <summary>
        /// Which Nexus TCP server the program's Nexus time is read from.
        /// </summary>
        public NexusTimeSourceSelectionService NexusTimeSourceSelectionService { get; private set; }

        /// <summary>
        /// The other clients on the client hub, each with its channel names.
        /// </summary>
        public PeerService PeerService { get; private set; }

        /// <summary>
        /// Shows or hides the project header on every channel's preview.
        /// </summary>
        public DravaFen.Features.Overlays.ProjectHeaderOverlayService ProjectHeaderOverlayService { get; private set; }

        /// <summary>
        /// The capture wizard of the video that has priority.
        /// </summary>
        public MediaCaptureService MediaCaptureService => priorityVideoService?.PriorityVideo?.MediaCaptureService;

        /// <summary>
        /// The presentation input of the video that has priority, which the one-time input by URL plays.
        /// </summary>
        public PresentationInputVM PresentationInputVM => priorityVideoService?.PriorityVideo is PriorityVideo video ? ioc.GetService<IEnumerable<PresentationInputVM>>().ElementAt(video.ID - 1) : null;

        /// <summary>
        /// Opens an audio file on the link that the inspection's audio file records.
        /// </summary>
        public RemoteAudioInputVM RemoteAudioInputVM { get; private set; }

        /// <summary>
        /// The still taker of the video that has priority, which the bottom bar's frame grab goes through.
        /// </summary>
        public PictureTakingVM PictureTakingVM => pictureTakingVM;

        /// <summary>
        /// Only valid once CreateParts has built edgeSourcesService.
        /// </summary>
        private IEnumerable<(string, StreamOutput)> ExportedOutputs => edgeSourcesService.ExportedOutputs;

        /// <summary>
        /// Filled by CreateChannelParts with one pair per channel, in channel order.
        /// </summary>
        private readonly List<(PicturePathVM, RDIVM)> stillsVMs = new();

        /// <summary>
        /// Deferred, so it reads each channel's current PreviewVM when enumerated.
        /// </summary>
        private IEnumerable<PreviewVM> getPreviewCollection() => videos.Select(v => v.PreviewVM);

        /// <summary>
        /// The streaming VMs are null until CreateChannelParts assigns them.
        /// </summary>
        private IEnumerable<SoldeNiaMultiStreamingVM> getPreviewStreaming() => videos.Select(v => v.SoldeNiaStreamingVM);

        /// <summary>
        /// What acts on every channel at once acts on the channels the licence activates at each call;
        /// a Stop stops what its Start started.
        /// </summary>
        private IEnumerable<T> Active<T>(IEnumerable<T> parts) => parts.Where((part, i) => videos[i].IsActive);

        /// <summary>
        /// Reports the registration that the management server holds for this client, with what the
        /// client has running: previews and streams started, the API's port, the outputs and the user.
        /// </summary>
        private void registration_OnStatusReceived(object? s, ClientRegistrationVM vm, IEnumerable<PreviewVM> previews, IEnumerable<SoldeNiaMultiStreamingVM> streaming, APIServer api, MAPIService management, StreamOutput[] outputs, SignInService signIn)
        {
            // Each count skips nulls; the API port is reported as 0 when there is no API server,
            // else the program's fixed API port.
            logger.LogEvent(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.AppEvent, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Info,
                $"Registered as {vm.Client?.ClientName} ({vm.Client?.State}: {vm.Client?.Status}); previews started: {previews.Count(p => p?.IsStarted == true)}, streaming: {streaming.Count(p => p?.IsStreaming == true)}, "
                + $"API port {(api is null ? 0 : DravaFenInfo.API_PORT)}, outputs started: {outputs.Count(o => o?.IsStarted == true)}, user: {signIn?.User?.DisplayName}");
        }

        /// <summary>
        /// The program's time: the Nexus time while the selected Nexus server sends it, else the GPS
        /// time of the data, else the clock delayed by the set delay.
        /// </summary>
        private void FallBackToDelayTimeSource()
        {
            // timeSource and compositeTimeSource are the same object, so the Nexus selection and
            // the data time VM act on the source the program reads.
            timeSource = compositeTimeSource = new CompositeTimeSource(new DataTimeSource(), new NexusTimeSource(), new DelayTimeSource());
            // nexusTCPServers gets a new list here that is shared with the selection service.
            NexusTimeSourceSelectionService = new NexusTimeSourceSelectionService(dispatcher, nexusTCPServers = new(), compositeTimeSource);
            compositeNexusTimeSource = new CompositeNexusTimeSource();
            timeSourceVM = new TimeSourceVM();
            // Keep needs the settings service from RestoreSettings, and dataIOCollectionVM is
            // passed as it stands, so it is only set if CreateParts ran before.
            dataTimeSourceVM = Keep(new DataTimeSourceVM(compositeTimeSource.GpsTimeSource, dataIOCollectionVM));
        }

        /// <summary>
        /// Gives the setting its key (0 for program-wide settings, the channel ID for per-channel
        /// ones) and adds it to the saved settings. The setting itself is returned, so
        /// constructions can be wrapped inline.
        /// </summary>
        private T Keep<T>(T setting, int id = 0) where T : ISetting
        {
            PrimaryKeyAttribute.SetKey(setting, id);
            settings.Add(setting);
            return setting;
        }

        /// <summary>
        /// The saved settings, restored before the start reads them: the global settings and the proxy
        /// here, before the first HTTP call, and each setting made later as it joins.
        /// </summary>
        private void RestoreSettings()
        {
            // These are resolved before any Keep below, because Keep adds to settings.
            dialog = ioc.GetService<IDialogService>();
            settings = ioc.GetService<SettingsService>();
            settingsService = ioc.GetService<TimedSettingsService>();
            globalSettings = Keep(new GlobalSettingsVM(settingsService));
            proxyVM = Keep(new ProxyVM(dialog));
            // Not awaited, so the method returns before the global settings finish loading.
            _ = globalSettings.LoadGlobalSettingsAsync(onSuccess: null);
        }

        /// <summary>
        /// The services, and each channel's inputs and outputs; the exported outputs and the shared
        /// inputs are ready for the constructor's start.
        /// </summary>
        private void CreateParts(PresentationSourcesService presentationSources, SignInService signInService)
        {
            // Stored for CreateChannelParts, whose streaming and client IO parts read its servers.
            presentations = presentationSources;
            AppInfo = new ApplicationInfo();
            EnvironmentService = new EnvironmentService();
            StreamFunctionsService = new StreamFunctionsService();
            UpdateService = new UpdateService();
            folderPickingService = new FolderPickingService();
            streamTransitionerService = new StreamTransitionerService();
            settingsWindowService = new SettingsWindowService();
            progressService = new ProgressService();
            overlaysTransitioner = new TransitionerService();
            projectHeaderOverlayVM = new ShowProjectHeaderOverlayVM();
            licenseService = new LicenseService(DravaFenInfo.LicenseServer);
            skuVM = new SKUVM(licenseService);
            activationService = new ActivationService(DravaFenInfo.ActivationServer, dialog, 1, new StreamCheck());
            validationService = new ValidationService(DravaFenInfo.ValidationServer, new StreamCheck());
            streamLoginService = new StreamLogInService(activationService, validationService);
            // The container returns this same instance on every resolve.
            signInVM = new SignInVM(dispatcher, ManagementService, signInService, streamLoginService);
            ioc.Register(() => signInVM);
            clientHubConnectionService = new ClientHubConnectionService();
            dataSelectionVM = new DataSelectionVM();
            outputDataSelectionVM = new DataSelectionVM();
            // Input and output data selections are separate instances, so choosing one doesn't
            // change the other.
            dataIOCollectionVM = new DataIOCollectionVM(new JSONFileCRUD(), dataSelectionVM, outputDataSelectionVM);
            ioc.Register(() => dataIOCollectionVM);
            inputRelay = new DataRelayService(dataIOCollectionVM);
            // The UDP port comes from the saved UDP data file, and is 0 when the read returns
            // anything else. It is set before CreateChannel, which hands udpListener to each
            // RayfinService.
            udpListener = new SubCUDPListener(new JSONFileCRUD().Read(typeof(UDPDataFile), 0) is UDPDataFile saved ? saved.UDPInputPort : 0);
            audioInputVM = Keep(new AudioInputVM(new FenreRiaSource()));
            RayfinRentalAssets = new RayfinRentalAssets(new FileInfo(Path.Combine(JSONFileCRUD.DataFolder, "RayfinRentals.json")), StreamFunctionsService);
            RomService = new RayfinRomService(dialog, dispatcher);
            // onvifCameraService is kept in a field because the client IO settings registered
            // later reuse it.
            rayfinDetectionService = new RayfinDetectionService(onvifCameraService = new OnvifCameraFinder(), dispatcher, RayfinRentalAssets, RomService, new OnvifCoreRTSPGrabber(), new RayfinZeroConfDetectionService(new ZeroConfDetector(), dispatcher));
            RayfinUpdateVM = new RayfinUpdateVM(rayfinDetectionService, RomService, dialog);
            edgeServerModel = new EdgeServerModel();
            videoScalingService = new VideoScalingService();
            // CreateChannel reads udpListener, dataIOCollectionVM, RayfinRentalAssets,
            // edgeServerModel and videoScalingService, so all of them are built above. Its Edge
            // data output reads edgeSourcesService only through a lambda when invoked, so that
            // service is not needed yet.
            videos = Enumerable.Range(1, SKUService.NumberOfInputs).Select(CreateChannel).ToArray();
            // Each Edge output is paired with a function that reads the channel name when called,
            // so a renamed channel is exported under its new name.
            edgeSourcesService = new EdgeSourcesService(dispatcher, videos.Select(v => (v.EdgeOutputVM.EdgeOutput, (Func<string>)(() => v.ChannelNameVM.ChannelName))).ToArray());
            // Only the first channel's stats are followed; with zero inputs videos[0] would throw.
            NetworkStatsSelectionService = new NetworkStatsSelectionService(videos[0].NetworkStatsService);
            // All channels' Edge outputs are passed, along with a deferred view of the active
            // ones.
            multiChannelEdgeOutputVM = new MultiChannelEdgeOutputVM(videos.Select(v => v.EdgeOutputVM).ToList(), Active(videos).Select(v => v.EdgeOutputVM));
            edgeServerVM = Keep(new EdgeServerVM(edgeSourcesService, edgeServerModel, dispatcher, new ToasterService(Application.Current.Dispatcher)));
            // One reconnection service per channel in channel order, so reconnections[ID − 1] is
            // that channel's.
            InputReconnectionService[] reconnections = videos.Select(v => new InputReconnectionService(presentations, ioc.GetService<ObservableCollection<PresentationSources>>())).ToArray();
            multiInputReconnectionService = new MultiInputReconnectionService(reconnections, dispatcher);
            foreach (PriorityVideo video in videos)
            {
                // At most the first MPLink among the preview inputs, which in CreateChannel is the
                // channel's network link.
                video.EdgeInputVM = Keep(new EdgeInputVM(video.PreviewVM.Inputs.OfType<MPLink>().Take(1).ToArray(), edgeSourcesService.EdgeSources, dialog), video.ID);
                PresentationInputVM input = Keep(reconnections[video.ID - 1].Input, video.ID);
                // Remembers the last WebRTC input counted, so reconnecting the same input object
                // keeps its counter, and only a different WebRTC input object starts a new
                // DropoutCounter.
                FenreRiaWebRTCInput counted = null;
                input.Connected += (s, e) =>
                {
                    if (input.Input is FenreRiaWebRTCInput channel && channel != counted) video.DropoutCounter = new DropoutCounter(counted = channel);
                };
            }
            // Any global settings change copies IgnoreAccessCode to every channel's input.
            globalSettings.PropertyChanged += (s, e) => Array.ForEach(reconnections, r => r.Input.IgnoreAccessCode = globalSettings.IgnoreAccessCode);
            // Each resolve builds a new array of the same inputs in channel order; the ID − 1
            // lookups depend on that order.
            ioc.Register<IEnumerable<PresentationInputVM>>(() => reconnections.Select(r => r.Input).ToArray());
            // Only the first channel's Ethernet input is registered.
            ioc.Register(() => videos[0].EthernetInputVM);
            ioc.Register(() => edgeSourcesService);
            // Deferred, so each enumeration gives the Edge outputs of the channels active at that
            // moment.
            ioc.Register<IEnumerable<EdgeOutputService>>(() => Active(videos).Select(v => v.EdgeOutputVM.EdgeOutput));
        }

        /// <summary>
        /// A channel's preview over its network input and its Rayfin camera, with the inputs and
        /// outputs that play into it and out of it.
        /// </summary>
        private PriorityVideo CreateChannel(int id)
        {
            // The inputs go in a fixed order: the network link first, then the Rayfin input's
            // link.
            var preview = new SoldeNiaPreview();
            var link = new MPLink();
            var rayfin = new RayfinService(new RayfinIPService(), udpListener, dataIOCollectionVM, dialog);
            // Saved under the channel's ID, as are the channel's other kept settings.
            Keep(rayfin.RayfinInput, id);
            IPreviewInput[] inputs = [link, rayfin.RayfinInput.Link];
            ISoldeNiaStream[] streamers = [new SRTStreamer(id)];
            var ethernet = Keep(new MPLinkInputVM(link, dialog, logger), id);
            // The Edge output streams what the channel's preview shows: the network input until
            // another input starts, then the input that started last, as the preview switches.
            var edge = Keep(new EdgeOutputVM(new EdgeOutputService(edgeServerModel, streamers, videoScalingService, new EdgeDataOutputService(() => edgeSourcesService.GetHubConnection(), inputRelay)), streamers, dialog, dispatcher) { SelectedInput = link }, id);
            // The input monitor tells the input that started last as the one the channel shows.
            var monitor = new InputMonitorService();
            // Only a start changes the selection; a stop leaves it as it was. If the network input
            // starts and then the Rayfin input starts, the Edge output and the monitor both move
            // to Rayfin, and they stay there when Rayfin stops.
            Array.ForEach(inputs, input => input.IsStartedChanged += (s, started) =>
            {
                if (started == true)
                {
                    edge.SelectedInput = input;
                    monitor.SelectInput(input == link ? ethernet : rayfin.RayfinInput);
                }
            });
            // EdgeInputVM, RDIVM, the recording services, the streaming and overlay VMs and
            // MediaCaptureService are filled in later by CreateParts and CreateChannelParts.
            return new PriorityVideo
            {
                ID = id,
                ChannelNameVM = Keep(new ChannelNameVM(id, $"Channel {id}"), id),
                PreviewVM = new PreviewVM(preview, inputs, dispatcher, id),
                EthernetInputVM = ethernet,
                RTSPConnectionService = new RTSPConnectionService(ethernet, dialog),
                UDPInputVM = new UDPInputVM(link, preview),
                SRTInputVM = new UDPInputVM(link, preview),
                NDIInputVM = new NDIInputVM(new MLiveClass(), preview),
                UDPOutputVM = new UDPOutputVM(preview),
                SRTOutputVM = new UDPOutputVM(preview),
                NDIOutputVM = new NDIOutputVM(preview, id),
                RTSPOutputVM = Keep(new RTSPOutputVM(inputs, videoScalingService), id),
                SoldeNiaOutputVM = Keep(new VideoOutputVM(preview, dialog), id),
                EdgeOutputVM = edge,
                RayfinService = rayfin,
                RayfinConnectionVM = new RayfinConnectionVM(dialog, rayfin.RayfinInput, RayfinRentalAssets),
                NetworkStatsService = new NetworkStatsService(),
                InputTransitionerService = new TransitionerService(),
                InputMonitorService = monitor,
                BlackboxService = new BlackboxService()
            };
        }

        /// <summary>
        /// What needs the time source, the data repository or the hub: the data log, each channel's
        /// recorder, stills, timed stills, capture wizard, command words, streaming and overlays, the
        /// grid, the priority videos, the events and the inspector with its photo log.
        /// </summary>
        private void CreateChannelParts(JSONFileCRUD jsonCrud, DefinedDataRepo definedDataRepo, HubService hub, DataDefiningService dataDefiningService)
        {
            // One project context is shared by the path parsers, the video logging, the project
            // details and the initialization and image logging services below.
            var projectContext = new ProjectContext();
            // Reads timeSource as it stands, so the time source must be built before this runs.
            dataLoggingService = new DataLoggingService(dataSelectionVM, timeSource);
            dataLogger = new DataLogger(dataLoggingService);
            dataLoggingVM = Keep(new DataLoggingVM(dataLogger, jsonCrud));
            dataWizardService = new DataWizardService(jsonCrud, dataIOCollectionVM);
            dataRoutingVM = new DataRoutingVM(dataRoutingService, dataIOCollectionVM);
            DataMatchVM = Keep(new DataMatchVM(dataIOCollectionVM));
            var gridPaths = new GridPathSourceService();
            var channelRecorders = new List<SoldeNiaRecorder>();
            // A recorder's channel number is its position in channelRecorders plus one. Recorders
            // are added in channel order, so channel 1's recorder logs as 1, and a recorder not in
            // the list, such as a clip recorder, gives 0.
            var videoLogger = new VideoLogger(r => channelRecorders.IndexOf(r) + 1, logger, timeSource, gridPaths);
            var videoLogging = new InspectionVideoLoggingService(gridPaths, projectContext);
            clipRecorders = new List<SoldeNiaRecorder>();
            // These lists are filled once per channel in channel order, which keeps them aligned
            // with videos for Active.
            var takers = new List<PictureTakingVM>();
            var grabbers = new List<(IAsyncPictureTaker, IPathParsingService)>();
            var rdis = new List<RDIVM>();
            var rdiServices = new List<RDIService>();
            var directorySyncs = new List<RecordingDirectorySyncService>();
            var recorderVMs = new List<SoldeNiaRecorderVM>();
            var framegrabs = new List<(IInspectionFramegrabService, PreviewVM)>();
            // For grid stills the strobe flag is always false.
            var gridSaving = new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(10)), timeSource);
            // The Active views are over lists that are still empty here; they are read when
            // enumerated, after the loop below has filled them.
            multiChannelFramegrabberVM = new MultiChannelFramegrabberVM(Active(grabbers), gridSaving, gridPaths, Active(rdis), dialog);
            // With no client hub connection, no peer service or SignalR data, cloud or sending
            // parts are created.
            HubConnection clientHub = clientHubConnectionService.MainHubConnection?.HubConnection;
            if (clientHub is not null)
            {
                PeerService = new PeerService(clientHub);
                clientHubConnectionService.IsConnectedChanged += (s, connected) =>
                {
                    // Announces the machine and the current channel names each time the hub
                    // reconnects, not only the first time.
                    if (connected) _ = PeerService.AnnounceAsync(Environment.MachineName, videos.Select(v => v.ChannelNameVM.ChannelName));
                };
            }
            // divePlanVM is assigned inline and later shared with the project directory and
            // initialization.
            var events = new EventsService(timeSource, divePlanVM = new ProjectPlanVM(), new DVRImageCaptureService(multiChannelFramegrabberVM));
            var header = new ShowEventOverlayVM(events);
            foreach (PriorityVideo video in videos)
            {
                int id = video.ID;
                // Read at each call, so paths follow a renamed channel.
                Func<string> name = () => video.ChannelNameVM.ChannelName;
                // Stills and videos get separate parsers with their own kind word, and the same
                // channel, name and project.
                var stillNames = new PathParsingService(id, "still", name, timeSource, definedDataRepo, projectContext);
                var videoNames = new PathParsingService(id, "video", name, timeSource, definedDataRepo, projectContext);
                var paths = new PathService(stillNames, id);
                var picturePath = Keep(new PicturePathVM(paths), id);
                var recorder = new SoldeNiaRecorder(id, video.PreviewVM.Inputs, videoNames, videoNames);
                var recorderVM = Keep(new SoldeNiaRecorderVM(recorder, new RecordingStatsService(), dialog), id);
                recorder.FileStarted += videoLogger.Log;
                recorder.VideoCompleted += (s, info) => _ = videoLogging.LogVideoAsync(info);
                RestHelper camera = video.RayfinService.RestHelper;
                RayfinFileService files = video.RayfinService.RayfinFileVM.RayfinFileService;
                // The strobe flag is read from the channel's live LED settings at each use.
                var exif = new ExifService(() => video.RayfinService.LEDSettings.IsStrobeEnabled, TimeSpan.FromSeconds(10));
                var saving = new PictureSavingService(exif, timeSource);
                var frameGrab = Keep(new FrameGrabService(video.PreviewVM), id);
                // The source chooses among the frame grab, the camera's still and its internal
                // still, and is told which input the channel shows.
                var source = Keep(new PictureSourceSelectionService([frameGrab, new RayfinStillService(camera), new RayfinInternalStillService(camera, exif)], video.InputMonitorService), id);
                var taking = new PictureTakingVM(source, saving, paths, new RayfinPathService(files), video.PreviewVM, dialog);
                var rdiService = new RDIService(source, saving, paths, camera);
                video.RDIVM = Keep(new RDIVM(rdiService, paths, camera, dialog), id);
                var cameraRecorder = new RayfinInternalRecorder(camera, video.PreviewVM.Inputs, dispatcher);
                // The directory is passed as a function, so later changes to recorder.Directory
                // are seen.
                video.RecordingSelectionService = new RecordingSelectionService(recorder, cameraRecorder, () => recorder.Directory, dispatcher, dialog);
                // The recording folder follows the capture folder as it is chosen; one a command word sets holds until then.
                recorder.Directory = picturePath.BaseDirectory;
                picturePath.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(PicturePathVM.BaseDirectory)) recorder.Directory = picturePath.BaseDirectory;
                };
                // One timer covers both the software recorder and the camera's internal recorder.
                video.RecordingTimer = new CompositeRecordingTimer([recorder, cameraRecorder]);
                video.RayfinStorageService = Keep(new RayfinStorageService(camera, files, source, video.RecordingSelectionService), id);
                _ = new ExifForwardingService(exif, video.RayfinService);
                dataDefiningService.Add(new RayfinDataDefinitionParsingService(video.RayfinService.RayfinInput, video.RayfinService.RayfinDefinedDataVM));
                video.MediaCaptureService = Keep(new MediaCaptureService(source, picturePath, taking, saving, video.RDIVM, new HotKeyService(video.RayfinService.PanAndTilt, taking, video.RayfinService.RestHelper), recorderVM, dispatcher, dialog)
                {
                    BlackboxService = video.BlackboxService,
                    MediaCaptureTransitionerService = video.InputTransitionerService,
                    AudioRecordingService = Keep(new AudioRecordingService(audioInputVM.SelectedAudioInput, recorder, timeSource), id),
                    PathSourceVM = Keep(new SCIPathSourceVM(new SCIPathSourceService(dataLoggingVM, picturePath, recorder), definedDataRepo, dispatcher), id)
                }, id);
                _ = new BlackboxDataLoggingService(logger, timeSource, video.BlackboxService);
                _ = new StrobeDisableService(video.InputMonitorService, video.RayfinService.LEDSettings);
                video.SoldeNiaStreamingVM = Keep(new SoldeNiaMultiStreamingVM(video.PreviewVM.Inputs, [new SRTStreamer(id)], presentations.Servers, video.ChannelNameVM, videoScalingService, inputRelay, timeSource, dialog, logger, presentations), id);
                video.SoldeNiaOverlayVM = new SoldeNiaOverlayVM(video.PreviewVM.Preview, projectHeaderOverlayVM, header, new InspectorOverlayVM(), new CoordinatesOverlayVM());
                if (clientHub is not null)
                {
                    // ID − 1 picks this channel's input from the inputs registered in channel
                    // order.
                    video.DataReceivingService = new SignalRDataReceivingService(clientHub, inputRelay, dispatcher, ioc.GetService<IEnumerable<PresentationInputVM>>().ElementAt(id - 1));
                    _ = new PresentationDataInputService(dataIOCollectionVM, video.DataReceivingService);
                    _ = new CloudDVRService(clientHub, hub, video.SoldeNiaStreamingVM, () => video.IsActive);
                    _ = new SignalRSendingService(clientHub, video.SoldeNiaStreamingVM, udpListener);
                }
                channelRecorders.Add(recorder);
                recorderVMs.Add(recorderVM);
                // The clip recorder shares the channel's inputs and names, but it is not in
                // channelRecorders and not subscribed to the video logger.
                clipRecorders.Add(new SoldeNiaRecorder(id, video.PreviewVM.Inputs, videoNames, videoNames));
                // Each line a data input receives is read as a command word on this channel's
                // stills, recorder and clip recorder while the licence activates it; the answer goes back through that input.
                var coabis = new CoabisInterpretation(taking, recorder, clipRecorders[^1]);
                // Every channel subscribes to the same event, so one line is interpreted once per
                // active channel; with two active channels it can send back two answers, each to
                // the input that raised the event.
                dataIOCollectionVM.DataReceived += async (s, line) =>
                {
                    if (video.IsActive && await coabis.InterpretAsync(line) is string answer)
                    {
                        _ = ((ISenderReceiver<CommunicationData>)s).SendAsync(new CommunicationData(answer));
                    }
                };
                framegrabs.Add((new InspectionFramegrabService(picturePath, taking), video.PreviewVM));
                stillsVMs.Add((picturePath, video.RDIVM));
                takers.Add(taking);
                grabbers.Add((frameGrab, stillNames));
                rdis.Add(video.RDIVM);
                rdiServices.Add(rdiService);
                // Listens from creation, keeping the stills and video paths in step with the
                // capture folder and data logging.
                directorySyncs.Add(new RecordingDirectorySyncService(picturePath, paths, dataLoggingService, stillNames, videoNames) { IsListening = true });
            }
            // Built after the loop because it needs every channel's overlay VM.
            ProjectHeaderOverlayService = new DravaFen.Features.Overlays.ProjectHeaderOverlayService(videos.Select(v => v.SoldeNiaOverlayVM).ToArray());
            var gridPathSourceVM = Keep(new GridPathSourceVM(gridPaths));
            // Control and white balance span all channels, while recording and stills below act
            // only on the active ones.
            multiRayfinControlVM = Keep(new MultiRayfinControlVM(dispatcher, gridPathSourceVM, videos.Select(v => v.InputMonitorService), videos.Select(v => v.RayfinService), recorderVMs, videos.Select(v => v.RayfinStorageService)));
            multiRayfinRecordingVM = new MultiRayfinRecordingVM(Active(videos).Select(v => v.RecordingSelectionService), dialog);
            multiRayfinStillVM = new MultiRayfinStillVM(Active(takers), Active(rdis));
            multiWhiteBalanceVM = new MultiWhiteBalanceVM(videos.Select(v => v.RayfinService));
            // Grid files are named under ID 0 with the name "Grid".
            var gridNames = new PathService(new PathParsingService(0, "video", () => "Grid", timeSource, definedDataRepo, projectContext), 0);
            // Only the synced grid recording takes the directory syncs; the clip recording passes
            // none.
            var gridRecording = new SyncRecordingService(new MultiChannelRecorder(Active(channelRecorders), multiRayfinControlVM), gridPaths, gridNames, multiChannelFramegrabberVM, [.. directorySyncs]);
            var clipRecording = new SyncRecordingService(new MultiChannelRecorder(Active(clipRecorders), multiRayfinControlVM), gridPaths, gridNames, multiChannelFramegrabberVM, null);
            gridVM = new GridVM(videos.Select(v => Keep(new SnapPreviewVM(v.PreviewVM), v.ID)), globalSettings.IsAutoAlign, jsonCrud, dispatcher);
            // The synced recordings' grid-mode tracker follows the Layout setting.
            globalSettings.PropertyChanged += (s, e) => multiRayfinControlVM.SetIsActiveCmd.Execute(globalSettings.IsGridLayout);
            // The clip recording VM is saved under key 1 and the grid recording VM under key 2.
            gridService = new GridService(gridVM, new GlobalStateListener(getPreviewCollection(), videos.Select(v => v.RecordingSelectionService), rdiServices, channelRecorders),
                new ProjectDetailsVM(projectContext, new ToasterService(Application.Current.Dispatcher)), gridPathSourceVM, gridSaving,
                Keep(new GridRecordingVM(clipRecording, dialog, dispatcher), 1), Keep(new GridRecordingVM(gridRecording, dialog, dispatcher), 2), multiChannelFramegrabberVM, new GridMixerService(Active(videos).Select(v => v.PreviewVM.Preview)));
            priorityVideoService = new PriorityVideoService(globalSettings, skuVM, videos, dispatcher);
            priorityVideoService.PriorityVideoChanged += (s, video) =>
            {
                // Cached so PictureTakingVM and the registered function return it; with no
                // priority video it becomes null. The three notifications let bindings re-read the
                // priority-dependent properties.
                pictureTakingVM = video?.MediaCaptureService.PictureTakingVM;
                RaisePropertyChanged(nameof(PictureTakingVM));
                RaisePropertyChanged(nameof(MediaCaptureService));
                RaisePropertyChanged(nameof(PresentationInputVM));
            };
            _ = new RayfinInputSelectedService(priorityVideoService, rayfinDetectionService, globalSettings);
            var recent = Keep(new RecentInspectionService());
            // A link of its own, apart from every channel's inputs, used by the inspector's audio
            // and registered below.
            var remoteAudio = new MPLink();
            RemoteAudioInputVM = new RemoteAudioInputVM(remoteAudio);
            inspectorService = new InspectorService(audioService = new InspectorAudioService(timeSource, remoteAudio), recent, events, gridPaths);
            dialogFilePickingService = new InspectionFilePickingService(inspectorService, recent);
            eventsVM = new EventsVM(events, dialog);
            eventCreationVM = new EventCreationVM(eventsVM);
            eventFilteringVM = new EventFilteringVM(eventsVM);
            projectDirectoryVM = new ProjectDirectoryVM(divePlanVM, dialog);
            _ = new ProjectInitializationService(projectContext, dispatcher, null, events, gridPaths, divePlanVM, new ProjectMediaRepairService());
            // Takes every channel's still taker plus the grid's frame grabber.
            _ = new ImageLoggingService(globalSettings, projectContext, timeSource, [.. takers, multiChannelFramegrabberVM]);
            var photoLogger = new PhotoLogger(logger, timeSource, gridPaths);
            // Grid frame grabs and each channel's inspection frame grabs go to the same photo log.
            multiChannelFramegrabberVM.FramegrabTaken += photoLogger.Log;
            new MultiFramegrabService(framegrabs).FramegrabTaken += photoLogger.Log;
            // A factory: each resolve builds a new GeneralSettings with a new ClientIOService over
            // every channel's streamers and streaming configurations.
            ioc.Register(() => new GeneralSettings { ClientIOService = new ClientIOService(onvifCameraService, dispatcher, new InputConfigurationService(), rayfinDetectionService, presentations.Servers, videos.SelectMany(v => v.EdgeOutputVM.Streamers).ToArray(), videos.Select(v => (IStreamConfiguration)v.SoldeNiaStreamingVM).ToArray(), null) });
            ioc.Register(() => inspectorService);
            // Each resolve returns a new array of the channel recorders in channel order, without
            // the clip recorders.
            ioc.Register(() => channelRecorders.ToArray());
            // The API asks at each request: the priority video's still and the takers the licence activates now.
            ioc.Register<Func<PictureTakingVM>>(() => () => pictureTakingVM);
            ioc.Register(() => Active(takers));
            ioc.Register(() => remoteAudio);
        }
    }
}

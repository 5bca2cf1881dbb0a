/*
 * Groups the parts of one channel, such as its preview, inputs, outputs, recording, data and
 * monitoring services, into a single object keyed by ID. Every part is an optional settable
 * property, so a video may carry only some of them, and callers check for null, as
 * PriorityVideoService does with PreviewVM. Only IsActive raises change notification; the other
 * properties are plain auto-properties.
 */
using SoldeNia.Core.Desktop.Services;
using DravaFen.Features.Channels;
using DravaFen.Features.Data;
using DravaFen.Features.Edge;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Recording;
using DravaFen.Features.Reconnection;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.RTSPOutput;
using DravaFen.Features.Stills;
using DravaFen.Features.VideoOutput;
using DravaFen.MediaCaptureWizard;
using DravaFen.ViewModels;
using SymeBex.DVR.ViewModels;
using SymeBex.Interfaces;
using SymeBex.Overlay.ViewModels;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Services
{
    public class PriorityVideo : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// Set by PriorityVideoService.AssignPriorityVideos, which then reads it back to decide
        /// whether the video goes into ActiveVideos.
        /// </summary>
        private bool isActive;

        public TransitionerService? InputTransitionerService { get; set; }
        public UDPOutputVM? UDPOutputVM { get; set; }
        public PreviewVM? PreviewVM { get; set; }
        /// <summary>
        /// The same UDPOutputVM type serves for SRT output, just as UDPInputVM serves for
        /// SRTInputVM.
        /// </summary>
        public UDPOutputVM? SRTOutputVM { get; set; }
        public InputMonitorService? InputMonitorService { get; set; }
        /// <summary>
        /// Whether the video's channel is in use: one of the channels the licence grants.
        /// </summary>
        public bool IsActive { get => isActive; set => Set(ref isActive, value); }
        public RDIVM? RDIVM { get; set; }
        public UDPInputVM? UDPInputVM { get; set; }
        public RTSPOutputVM? RTSPOutputVM { get; set; }
        public RayfinConnectionVM? RayfinConnectionVM { get; set; }
        public IRecordingTimer? RecordingTimer { get; set; }
        public RayfinStorageService? RayfinStorageService { get; set; }
        public NDIInputVM? NDIInputVM { get; set; }
        public NDIOutputVM? NDIOutputVM { get; set; }
        public SignalRDataReceivingService? DataReceivingService { get; set; }
        public EdgeInputVM? EdgeInputVM { get; set; }
        public VideoOutputVM? SoldeNiaOutputVM { get; set; }
        public SoldeNiaMultiStreamingVM? SoldeNiaStreamingVM { get; set; }
        public ChannelNameVM? ChannelNameVM { get; set; }
        public RTSPConnectionService? RTSPConnectionService { get; set; }
        public DropoutCounter? DropoutCounter { get; set; }
        public MPLinkInputVM? EthernetInputVM { get; set; }
        public EdgeOutputVM? EdgeOutputVM { get; set; }
        public SoldeNiaOverlayVM? SoldeNiaOverlayVM { get; set; }
        public NetworkStatsService? NetworkStatsService { get; set; }
        public UDPInputVM? SRTInputVM { get; set; }
        /// <summary>
        /// PriorityVideoService orders videos by this value, so it sets the channel order and which
        /// channels become active first.
        /// </summary>
        public int ID { get; set; }
        public RayfinService? RayfinService { get; set; }
        public MediaCaptureService? MediaCaptureService { get; set; }
        public BlackboxService? BlackboxService { get; set; }
        public RecordingSelectionService? RecordingSelectionService { get; set; }
    }
}

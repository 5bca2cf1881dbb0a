using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Grid;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.FenreRia.ViewModels;
using System.Collections.Generic;
using System.Text.Json;

namespace DravaFen.Features.Inspector
{
	/// <summary>
	/// Runs an inspection session. It links recording, frame grabs, audio, streaming, events and
	/// grid paths, and saves its settings to inspection.json in the inspection folder.
	/// </summary>
	public class InspectorService : GalaSoft.MvvmLight.ObservableObject
	{
		/// <summary>
		/// Relative name, resolved against InspectionDirectory.
		/// </summary>
		private const string InspectionConfigFile = "inspection.json";
		/// <summary>
		/// Shares a type with gridRecordingVM but is a separate instance, one for clips and one for
		/// the grid.
		/// </summary>
		private readonly DravaFen.Features.Grid.SyncRecordingService clipRecordingVM;
		private readonly SoldeNia.WPF.Features.DataDefinition.DefinedDataRepo dataRepo;
		private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
		private readonly SoldeNia.WPF.Features.Eventing.Services.EventsService eventsService;
		private readonly DravaFen.ViewModels.GlobalSettingsVM globalSettings;
		private readonly DravaFen.Services.GridPathSourceService gridPathSourceService;
		private readonly DravaFen.Features.Grid.SyncRecordingService gridRecordingVM;
		private readonly InspectorStreamingService inspectorStreamingService;
		private readonly DravaFen.Features.Grid.MultiChannelFramegrabberVM multiChannelFramegrabber;
		/// <summary>
		/// One preview per channel. Overlays and frame grabs apply to each.
		/// </summary>
		private readonly System.Collections.Generic.IEnumerable<SymeBex.FenreRia.ViewModels.PreviewVM> previews;
		private readonly RecentInspectionService recentInspectionService;
		private readonly DravaFen.ViewModels.SKUVM skuvm;
		private readonly SoldeNia.WPF.Shared.TimeSource.ITimeSourceService timeSourceService;
		/// <summary>
		/// Not readonly, so it can be replaced for each session. Read AudioService again rather
		/// than keeping a copy.
		/// </summary>
		private InspectorAudioService audioService;
		private GalaSoft.MvvmLight.CommandWpf.RelayCommand hideOverlayCmd;
		private bool isInspectionStarted;
		/// <summary>
		/// Set while an inspection runs. HideOverlayCmd only hides it and leaves the inspection
		/// running.
		/// </summary>
		private bool showInspectionInProgressOverlay;

		/// <summary>
		/// Null until an inspection has chosen its folder.
		/// </summary>
		public string InspectionDirectory { get; private set; }
		private void HideOverlay()
		{
			ShowInspectionInProgressOverlay = false;
		}

		public InspectorAudioService AudioService => audioService;

		public string GetDataForEventCSV(string eventName)
		{
			return string.Empty;
		}

		/// <summary>
		/// Raises change notification so the view can bind to it.
		/// </summary>
		public bool ShowInspectionInProgressOverlay { get => showInspectionInProgressOverlay; private set => Set(ref showInspectionInProgressOverlay, value); }
		public GalaSoft.MvvmLight.CommandWpf.RelayCommand HideOverlayCmd { get; }
		public bool IsInspectionStarted => isInspectionStarted;
	}
}

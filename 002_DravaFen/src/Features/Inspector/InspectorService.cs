/*
 * Runs the inspection lifecycle. Starting an inspection creates its folder, restores the audio
 * choice from the folder's inspection.json, points the grid's base directory at the folder, adds
 * it to the recent inspections, starts audio, writes the config back and shows the in-progress
 * overlay. Ending an inspection stops audio, saves the config into the same folder and hides the
 * overlay. isInspectionStarted, raised as IsInspectionStarted, gates the end command. Events are
 * passed to the events service with either the given field names or the data that
 * GetDataForEventCSV returns.
 */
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
using System.IO;
using System.Text.Json;
using SoldeNia.WPF.Features.Eventing.Models;

namespace DravaFen.Features.Inspector
{
	public class InspectorService : GalaSoft.MvvmLight.ObservableObject
	{
		/// <summary>
		/// Lives in the inspection directory and holds one entry: the SaveAsSeparateFile boolean,
		/// keyed by that property's name.
		/// </summary>
		private const string InspectionConfigFile = "inspection.json";
		/// <summary>
		/// Shares a type with gridRecordingService but is a separate instance, one for clips and one for
		/// the grid.
		/// </summary>
		private readonly DravaFen.Features.Grid.SyncRecordingService clipRecordingService;
		private readonly SoldeNia.WPF.Features.DataDefinition.DefinedDataRepo dataRepo;
		private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
		private readonly SoldeNia.WPF.Features.Eventing.Services.EventsService eventsService;
		private readonly DravaFen.ViewModels.GlobalSettingsVM globalSettings;
		private readonly DravaFen.Services.GridPathSourceService gridPathSourceService;
		private readonly DravaFen.Features.Grid.SyncRecordingService gridRecordingService;
		private readonly InspectorStreamingService inspectorStreamingService;
		private readonly DravaFen.Features.Grid.MultiChannelFramegrabberVM multiChannelFramegrabber;
		private readonly System.Collections.Generic.IEnumerable<SymeBex.FenreRia.ViewModels.PreviewVM> previews;
		private readonly RecentInspectionService recentInspectionService;
		private readonly DravaFen.ViewModels.SKUVM skuvm;
		private readonly SoldeNia.WPF.Shared.TimeSource.ITimeSourceService timeSourceService;
		private InspectorAudioService audioService;
		private GalaSoft.MvvmLight.CommandWpf.RelayCommand hideOverlayCmd;
		/// <summary>
		/// Backs IsInspectionStarted and is changed only together with a PropertyChanged raise for
		/// that name.
		/// </summary>
		private bool isInspectionStarted;
		private bool showInspectionInProgressOverlay;
		private GalaSoft.MvvmLight.CommandWpf.RelayCommand endInspectionCmd;

		/// <summary>
		/// The inspection's directory is the grid's base directory, where the project opens.
		/// </summary>
		public InspectorService(InspectorAudioService audioService, RecentInspectionService recentInspectionService, SoldeNia.WPF.Features.Eventing.Services.EventsService eventsService, DravaFen.Services.GridPathSourceService gridPathSourceService)
		{
			this.audioService = audioService;
			this.recentInspectionService = recentInspectionService;
			this.eventsService = eventsService;
			this.gridPathSourceService = gridPathSourceService;
			HideOverlayCmd = hideOverlayCmd = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(HideOverlay);
			// The end command can execute only while an inspection is started.
			EndInspectionCmd = endInspectionCmd = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(EndInspection, () => IsInspectionStarted);
		}

		/// <summary>
		/// Starts an inspection in the directory: the grid records and grabs there, and the
		/// project there opens; the directory heads the recent inspections, and the settings
		/// saved there before apply again.
		/// </summary>
		public void StartInspection(string inspectionDirectory)
		{
			// A second start ends the running inspection first, so its audio is closed and its
			// settings are saved into the old directory before InspectionDirectory moves to the
			// new one.
			if (isInspectionStarted)
			{
				EndInspection();
			}
			// Created first, so the config read and SaveSettings below have a directory to work
			// in.
			Directory.CreateDirectory(inspectionDirectory);
			InspectionDirectory = inspectionDirectory;
			string config = Path.Combine(inspectionDirectory, InspectionConfigFile);
			// A saved choice overrides the current one only when the folder has a config; with no
			// file, the choice stays as it was. The file must hold SaveAsSeparateFile as a JSON
			// boolean, or GetProperty or GetBoolean throws and the start stops here.
			if (File.Exists(config))
			{
				audioService.SaveAsSeparateFile = JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(config)).GetProperty(nameof(InspectorAudioService.SaveAsSeparateFile)).GetBoolean();
			}
			// ProjectInitializationService subscribes to this service's BaseDirectoryChanged and
			// opens the project in the new directory.
			gridPathSourceService.BaseDirectory = inspectionDirectory;
			recentInspectionService.Add(inspectionDirectory);
			// Runs after the config load, so the restored choice decides whether an audio file is
			// written.
			audioService.Start(inspectionDirectory);
			// Writes right away, so the folder holds a config even if it had none before.
			SaveSettings();
			// Set last, so an exception in any earlier step leaves the service not started and the
			// end command disabled.
			isInspectionStarted = true;
			RaisePropertyChanged(nameof(IsInspectionStarted));
			ShowInspectionInProgressOverlay = true;
		}

		public void EndInspection()
		{
			// SaveSettings writes into InspectionDirectory, so this needs an earlier
			// StartInspection to have set it; the command's can-execute guard ensures that for
			// EndInspectionCmd.
			audioService.Stop();
			SaveSettings();
			isInspectionStarted = false;
			RaisePropertyChanged(nameof(IsInspectionStarted));
			ShowInspectionInProgressOverlay = false;
		}

		/// <summary>
		/// Logs the event in the open project; the field names given with it, else the event's
		/// data, are its data.
		/// </summary>
		public Task<EventRecord> AddEventAsync(string eventName, string fieldNames = null)
		{
			// Only null falls back to GetDataForEventCSV; an empty string given as fieldNames is
			// passed on as it is.
			return eventsService.LogEventAsync(eventName, fieldNames ?? GetDataForEventCSV(eventName));
		}

		private void SaveSettings()
		{
			// Produces a one-key object such as {"SaveAsSeparateFile":true}, which is the shape
			// StartInspection reads back.
			File.WriteAllText(Path.Combine(InspectionDirectory, InspectionConfigFile), JsonSerializer.Serialize(new Dictionary<string, bool> { [nameof(InspectorAudioService.SaveAsSeparateFile)] = audioService.SaveAsSeparateFile }));
		}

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
		/// Set raises PropertyChanged only when the value actually changes.
		/// </summary>
		public bool ShowInspectionInProgressOverlay { get => showInspectionInProgressOverlay; private set => Set(ref showInspectionInProgressOverlay, value); }
		public GalaSoft.MvvmLight.CommandWpf.RelayCommand HideOverlayCmd { get; }
		public GalaSoft.MvvmLight.CommandWpf.RelayCommand EndInspectionCmd { get; }
		public bool IsInspectionStarted => isInspectionStarted;
	}
}

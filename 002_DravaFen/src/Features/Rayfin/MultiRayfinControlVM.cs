/*
 * Lets one panel drive several cameras together: each exposure, focus, ISO, shutter, zoom, lamp,
 * strobe and laser command fans out to the matching command of every camera whose RestHelper
 * reports connected. The displayed values are copied back from the first connected camera whenever
 * any camera's control, LED, laser or REST object raises PropertyChanged. The storage choice goes
 * to every storage service, connected or not, and is remembered locally. A second view model
 * starts recording on all recording selection services and, on stop, stops both the set it started
 * and the current set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Serialization;
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.Grid;
using SymeBex.FenreRia.Services;
using DravaFen.Features.Recording;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Rayfin;

[Obfuscation(Exclude = true)]
public class MultiRayfinControlVM : ObservableObject, ISetting, IId, IGridModeTracker {
	private readonly IDispatcher dispatcher;
	private readonly GridPathSourceVM gridPathSourceVM;
	private readonly IEnumerable<InputMonitorService> inputs;
	/// <summary>
	/// The camera set behind every fan-out command and Refresh; it is filtered by connection at
	/// each use, so cameras that connect after construction are reached without rebuilding any
	/// command.
	/// </summary>
	private readonly IEnumerable<RayfinService> rayfinControlServices;
	private readonly IEnumerable<SoldeNiaRecorderVM> recordingVMs;
	/// <summary>
	/// Unlike the camera commands, storage services are driven without any connection filter.
	/// </summary>
	private readonly IEnumerable<RayfinStorageService> storageServices;
	private RelayCommand exposureDownCmd;
	private int exposureStops;
	private RelayCommand exposureStopsDownCmd;
	private RelayCommand exposureStopsUpCmd;
	private RelayCommand exposureUpCmd;
	private float exposureValue;
	private RelayCommand focusFarCmd;
	private RelayCommand focusFarFasterCmd;
	private RelayCommand focusNearCmd;
	private RelayCommand focusNearFasterCmd;
	private float focusValue;
	private bool hasVideo;
	private bool isActive;
	private bool isAllRayfins;
	private bool isMultiInternal;
	private bool isMultiJpeg;
	private bool isMultiLampOn;
	private bool isMultiLaser;
	private bool isMultiLaserOn;
	private bool isMultiLED;
	private bool isMultiStrobeEnabled;
	private int iso;
	private RelayCommand isoDownCmd;
	private RelayCommand isoUpCmd;
	private RelayCommand resetShutterLimitCmd;
	private RelayCommand<bool> setExposureCmd;
	private RelayCommand<int> setExposureValueCmd;
	private RelayCommand<bool> setFocusCmd;
	private RelayCommand<bool> setIsActiveCmd;
	private RelayCommand<bool> setLampCmd;
	private RelayCommand<bool> setMultiStorageCmd;
	private RelayCommand setShutterLimitCmd;
	private RelayCommand<bool> setStrobeCmd;
	private RelayCommand shutterDownCmd;
	private RelayCommand shutterLimitDownCmd;
	private RelayCommand shutterLimitUpCmd;
	private long shutterSpeed;
	private RelayCommand shutterUpCmd;
	private RelayCommand<bool> toggleLaserCmd;
	private RelayCommand zoomInCmd;
	private RelayCommand zoomOutCmd;
	private int zoomValue;
	private RelayCommand granularZoomOutCmd;
	private RelayCommand granularZoomInCmd;
	private EventHandler<bool>? changedHandler;

	/// <summary>
	/// The copy that the settings store reads back.
	/// </summary>
	[JsonConstructor]
	private MultiRayfinControlVM()
	{
	}

	/// <summary>
	/// Each command runs the same command on every connected camera; the values shown are the first one's.
	/// </summary>
	public MultiRayfinControlVM(IDispatcher dispatcher, GridPathSourceVM gridPathSourceVM, IEnumerable<InputMonitorService> inputs, IEnumerable<RayfinService> rayfinControlServices, IEnumerable<SoldeNiaRecorderVM> recordingVMs, IEnumerable<RayfinStorageService> storageServices) {
		this.dispatcher = dispatcher;
		this.gridPathSourceVM = gridPathSourceVM;
		this.inputs = inputs;
		this.rayfinControlServices = rayfinControlServices;
		this.recordingVMs = recordingVMs;
		this.storageServices = storageServices;
		// Each All call captures a selector, not a command instance, so the camera's command is
		// looked up again on every execution; a camera that later replaces its command object is
		// still reached.
		ExposureDownCmd = All(c => c.RayfinControl.ExposureDownCmd);
		ExposureUpCmd = All(c => c.RayfinControl.ExposureUpCmd);
		ExposureStopsDownCmd = All(c => c.RayfinControl.ExposureStopsDownCmd);
		ExposureStopsUpCmd = All(c => c.RayfinControl.ExposureStopsUpCmd);
		FocusFarCmd = All(c => c.RayfinControl.FocusFarCmd);
		FocusFarFasterCmd = All(c => c.RayfinControl.FocusFarFasterCmd);
		FocusNearCmd = All(c => c.RayfinControl.FocusNearCmd);
		FocusNearFasterCmd = All(c => c.RayfinControl.FocusNearFasterCmd);
		ISODownCmd = All(c => c.RayfinControl.ISODownCmd);
		ISOUpCmd = All(c => c.RayfinControl.ISOUpCmd);
		ShutterDownCmd = All(c => c.RayfinControl.ShutterDownCmd);
		ShutterUpCmd = All(c => c.RayfinControl.ShutterUpCmd);
		ShutterLimitDownCmd = All(c => c.RayfinControl.ShutterLimitDownCmd);
		ShutterLimitUpCmd = All(c => c.RayfinControl.ShutterLimitUpCmd);
		SetShutterLimitCmd = All(c => c.RayfinControl.SetShutterLimitCmd);
		ResetShutterLimitCmd = All(c => c.RayfinControl.ResetShutterLimitCmd);
		ZoomInCmd = All(c => c.RayfinControl.ZoomInCmd);
		ZoomOutCmd = All(c => c.RayfinControl.ZoomOutCmd);
		GranularZoomInCmd = All(c => c.RayfinControl.GranularZoomInCmd);
		GranularZoomOutCmd = All(c => c.RayfinControl.GranularZoomOutCmd);
		// The typed variants pass the bound parameter through unchanged, e.g. executing
		// SetExposureValueCmd with 3 runs each connected camera's SetExposureValueCmd with 3.
		SetExposureCmd = All<bool>(c => c.RayfinControl.SetExposureCmd);
		SetExposureValueCmd = All<int>(c => c.RayfinControl.SetExposureValueCmd);
		SetFocusCmd = All<bool>(c => c.RayfinControl.SetFocusCmd);
		// Lamp, strobe and laser commands live on LEDSettings and LaserSettings rather than
		// RayfinControl, so their selectors reach into those objects.
		SetLampCmd = All<bool>(c => c.LEDSettings.SetLampCmd);
		SetStrobeCmd = All<bool>(c => c.LEDSettings.SetStrobeCmd);
		ToggleLaserCmd = All<bool>(c => c.LaserSettings.ToggleLaserCmd);
		// The flag set afterwards records the value requested, not one read back from the
		// services, and Refresh never overwrites it.
		SetMultiStorageCmd = new RelayCommand<bool>(isInternal => {
			foreach (RayfinStorageService storage in this.storageServices) {
				storage.SetStorageCmd.Execute(isInternal);
			}
			this.Set(nameof(this.IsMultiInternal), ref this.isMultiInternal, isInternal);
		});
		SetIsActiveCmd = new RelayCommand<bool>(SetIsActive);
		// Any property change on any camera, connected or not, triggers a full Refresh, which
		// still republishes only the first connected camera's values; RestHelper is watched so
		// that a connection change re-selects which camera comes first.
		foreach (RayfinService camera in rayfinControlServices) {
			camera.RayfinControl.PropertyChanged += (sender, e) => Refresh();
			camera.LEDSettings.PropertyChanged += (sender, e) => Refresh();
			camera.LaserSettings.PropertyChanged += (sender, e) => Refresh();
			camera.RestHelper.PropertyChanged += (sender, e) => Refresh();
		}
	}

	/// <summary>
	/// Shows the values of the first connected camera, as the cameras report them.
	/// </summary>
	private void Refresh() {
		// "First" follows the enumeration order of the injected services, so the camera shown can
		// change as cameras connect or drop.
		RayfinService first = Connected().FirstOrDefault();
		// With no connected camera the shown values keep their last state instead of being reset.
		if (first is null) {
			return;
		}

		// MvvmLight's Set raises PropertyChanged only when the value differs, so the frequent
		// refreshes caused by unrelated property changes do not flood the bindings.
		this.Set(nameof(this.ISO), ref this.iso, first.RayfinControl.ISO);
		this.Set(nameof(this.ShutterSpeed), ref this.shutterSpeed, first.RayfinControl.ShutterSpeed);
		this.Set(nameof(this.ExposureValue), ref this.exposureValue, first.RayfinControl.ExposureValue);
		this.Set(nameof(this.ExposureStops), ref this.exposureStops, first.RayfinControl.ExposureStops);
		this.Set(nameof(this.FocusValue), ref this.focusValue, first.RayfinControl.FocusValue);
		// If the camera's zoom is fractional, the cast truncates toward zero, e.g. 2.7 is shown as
		// 2.
		this.Set(nameof(this.ZoomValue), ref this.zoomValue, (int)first.RayfinControl.ZoomValue);
		this.Set(nameof(this.IsMultiJpeg), ref this.isMultiJpeg, first.RayfinControl.IsJpeg);
		this.Set(nameof(this.IsMultiLampOn), ref this.isMultiLampOn, first.LEDSettings.LampIsOn);
		this.Set(nameof(this.IsMultiStrobeEnabled), ref this.isMultiStrobeEnabled, first.LEDSettings.IsStrobeEnabled);
		this.Set(nameof(this.IsMultiLaserOn), ref this.isMultiLaserOn, first.LaserSettings.LaserIsOn);
	}

	/// <summary>
	/// Evaluated lazily, so each caller sees the connection state at the moment it enumerates.
	/// </summary>
	private IEnumerable<RayfinService> Connected() => this.rayfinControlServices.Where(c => c.RestHelper.IsConnected);

	/// <summary>
	/// keepTargetAlive matters because MvvmLight commands otherwise hold their action weakly, and a
	/// closure referenced only by the command could be collected, leaving the button silently doing
	/// nothing; parameterless camera commands receive null.
	/// </summary>
	private RelayCommand All(Func<RayfinService, System.Windows.Input.ICommand> pick) {
		return new RelayCommand(() => {
			foreach (RayfinService camera in Connected()) {
				pick(camera).Execute(null);
			}
		}, keepTargetAlive: true);
	}

	/// <summary>
	/// T only types the outer command; the camera command receives the value as an object through
	/// ICommand.Execute.
	/// </summary>
	private RelayCommand<T> All<T>(Func<RayfinService, System.Windows.Input.ICommand> pick) {
		return new RelayCommand<T>(value => {
			foreach (RayfinService camera in Connected()) {
				pick(camera).Execute(value);
			}
		}, keepTargetAlive: true);
	}

	[JsonIgnore]
	public RelayCommand FocusFarFasterCmd { get; }

	[JsonIgnore]
	public RelayCommand ShutterDownCmd { get; }

	[JsonIgnore]
	public RelayCommand<bool> SetStrobeCmd { get; }

	public bool HasVideo => this.hasVideo;

	[JsonIgnore]
	public RelayCommand ISODownCmd { get; }

	[JsonIgnore]
	public bool IsMultiLaser => this.isMultiLaser;

	[JsonIgnore]
	public RelayCommand ZoomOutCmd { get; }

	[JsonIgnore]
	public RelayCommand ExposureDownCmd { get; }

	[JsonIgnore]
	public bool IsAllRayfins => this.isAllRayfins;

	[JsonIgnore]
	public RelayCommand ExposureStopsUpCmd { get; }

	public int ZoomValue => this.zoomValue;

	[JsonIgnore]
	public RelayCommand<bool> SetIsActiveCmd { get; }

	[JsonIgnore]
	public bool IsMultiStrobeEnabled => this.isMultiStrobeEnabled;

	[JsonIgnore]
	public bool IsMultiLaserOn => this.isMultiLaserOn;

	[JsonIgnore]
	public bool IsMultiJpeg => this.isMultiJpeg;

	[JsonIgnore]
	public RelayCommand ZoomInCmd { get; }

	[JsonIgnore]
	public long ShutterSpeed => this.shutterSpeed;

	[JsonIgnore]
	public float ExposureValue => this.exposureValue;

	public event EventHandler<bool>? IsAllRayfinsChanged;

	[JsonIgnore]
	public RelayCommand<bool> SetExposureCmd { get; }

	[JsonIgnore]
	public RelayCommand GranularZoomOutCmd { get; }

	[JsonIgnore]
	public int ISO => this.iso;

	[JsonIgnore]
	public RelayCommand<bool> SetMultiStorageCmd { get; }

	[JsonIgnore]
	public RelayCommand<int> SetExposureValueCmd { get; }

	[JsonIgnore]
	public RelayCommand<bool> SetFocusCmd { get; }

	[JsonIgnore]
	public RelayCommand ExposureUpCmd { get; }

	[JsonIgnore]
	public RelayCommand GranularZoomInCmd { get; }

	[JsonIgnore]
	public RelayCommand SetShutterLimitCmd { get; }

	/// <summary>
	/// Key under which the settings store saves and finds this record.
	/// </summary>
	[PrimaryKey]
	public int Id { get; set; }

	[JsonIgnore]
	public RelayCommand ShutterUpCmd { get; }

	[JsonIgnore]
	public RelayCommand ShutterLimitUpCmd { get; }

	[JsonIgnore]
	public RelayCommand ExposureStopsDownCmd { get; }

	/// <summary>
	/// Goes through the IsActive setter so bindings are notified, rather than writing the field.
	/// </summary>
	private void SetIsActive(bool isActive) {
		this.IsActive = isActive;
	}

	[JsonIgnore]
	public bool IsMultiLampOn => this.isMultiLampOn;

	[JsonIgnore]
	public RelayCommand ShutterLimitDownCmd { get; }

	[JsonIgnore]
	public bool IsMultiLED => this.isMultiLED;

	[JsonIgnore]
	public float FocusValue => this.focusValue;

	[JsonIgnore]
	public bool IsMultiInternal => this.isMultiInternal;

	[JsonIgnore]
	public RelayCommand FocusNearCmd { get; }

	[JsonIgnore]
	public RelayCommand FocusNearFasterCmd { get; }

	[JsonIgnore]
	public RelayCommand<bool> ToggleLaserCmd { get; }

	[JsonIgnore]
	public RelayCommand ResetShutterLimitCmd { get; }

	[JsonIgnore]
	public RelayCommand ISOUpCmd { get; }

	[JsonIgnore]
	public RelayCommand<bool> SetLampCmd { get; }

	[JsonIgnore]
	public RelayCommand FocusFarCmd { get; }

	/// <summary>
	/// Not marked JsonIgnore, so this flag is saved with the settings; Set takes the property name
	/// from the caller and notifies only on change.
	/// </summary>
	public bool IsActive {
		get => this.isActive;
		set => this.Set(ref this.isActive, value);
	}

	[JsonIgnore]
	public int ExposureStops => this.exposureStops;
}

/// <summary>
/// Recording counterpart of the camera panel, kept separate so recording can be started and stopped
/// without the camera commands.
/// </summary>
public class MultiRayfinRecordingVM : ObservableObject {
    private GalaSoft.MvvmLight.Command.RelayCommand startRecordingCmd;
    private GalaSoft.MvvmLight.Command.RelayCommand stopRecordingCmd;
	private readonly IDialogService dialog;
	private readonly IEnumerable<RecordingSelectionService> recordings;
	/// <summary>
	/// Starts empty so a Stop before any Start simply stops the current set of recordings.
	/// </summary>
	private IEnumerable<RecordingSelectionService> started = [];

	/// <summary>
	/// Starts and stops the recording of every input at once; Stop also stops those its Start started.
	/// </summary>
	public MultiRayfinRecordingVM(IEnumerable<RecordingSelectionService> recordings, IDialogService dialog) {
		this.recordings = recordings;
		this.dialog = dialog;
		StartRecordingCmd = new GalaSoft.MvvmLight.Command.RelayCommand(() => {
			// The assignment inside the foreach snapshots the set with ToArray before any
			// recording starts, so Stop later reaches exactly these services even if the injected
			// enumerable yields different ones by then.
			foreach (RecordingSelectionService recording in started = this.recordings.ToArray()) {
				recording.StartCmd.Execute(null);
			}
		});
		StopRecordingCmd = new GalaSoft.MvvmLight.Command.RelayCommand(() => {
			// Union drops duplicates by default equality, so a service in both sets is stopped
			// once, e.g. started {A, B} and current {B, C} stops A, B and C.
			foreach (RecordingSelectionService recording in started.Union(this.recordings)) {
				recording.StopCmd.Execute(null);
			}
		});
	}

    public GalaSoft.MvvmLight.Command.RelayCommand StopRecordingCmd { get; }

    public GalaSoft.MvvmLight.Command.RelayCommand StartRecordingCmd { get; }
}

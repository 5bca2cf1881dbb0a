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
	private readonly IEnumerable<RayfinService> rayfinControlServices;
	private readonly IEnumerable<SoldeNiaRecorderVM> recordingVMs;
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
	/// Commands hold behaviour rather than state, so they are left out of the JSON settings.
	/// </summary>
	[JsonIgnore]
	public RelayCommand FocusFarFasterCmd { get; }

	[JsonIgnore]
	public RelayCommand ShutterDownCmd { get; }

	[JsonIgnore]
	public RelayCommand<bool> SetStrobeCmd { get; }

	/// <summary>
	/// HasVideo and ZoomValue have no setter, so System.Text.Json writes them into the settings but
	/// does not read them back on load.
	/// </summary>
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
	/// This is the key of the stored setting. It needs a public setter so deserialization can
	/// restore it.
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
	/// This goes through the property rather than the field, so Set raises PropertyChanged and the
	/// view follows the command.
	/// </summary>
	private void SetIsActive(bool e) {
		this.IsActive = e;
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
	/// IsActive is persisted and restored with the settings. Set raises PropertyChanged only when
	/// the value actually changes, so assigning the same value is silent.
	/// </summary>
	public bool IsActive {
		get => this.isActive;
		set => this.Set(ref this.isActive, value);
	}

	[JsonIgnore]
	public int ExposureStops => this.exposureStops;
}

public class MultiRayfinRecordingVM : ObservableObject {
    private GalaSoft.MvvmLight.Command.RelayCommand startRecordingCmd;
    private GalaSoft.MvvmLight.Command.RelayCommand stoptRecordingCmd;
	private readonly IDialogService dialog;
	private readonly IEnumerable<RecordingSelectionService> recordings;

    /// <summary>
    /// These use the MVVM Light Command namespace, not CommandWpf, so CanExecute is not re-queried
    /// through CommandManager. The view re-checks it only after RaiseCanExecuteChanged.
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand StopRecordingCmd { get; }

    public GalaSoft.MvvmLight.Command.RelayCommand StartRecordingCmd { get; }
}

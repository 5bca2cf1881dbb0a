/*
 * Holds the view state of a Rayfin camera's image controls and turns button presses into settings
 * sent through a RestHelper. Most commands compute their next value from the current backing
 * field, step or clamp it, and pass it to Send. Send calls the helper and then sets the matching
 * property, so the display changes at once. Update runs separately with each polled RayfinState
 * and overwrites the same properties with what the camera reports, so a shown value lasts only
 * until a poll disagrees. Setters raise PropertyChanged for bindings, and IsJpeg also raises
 * ImageFormatChanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RayfinControlVM : ObservableObject, ISetting, IId
    {
        #region Members

        #region Services

        readonly IDialogService dialogService;
        readonly IDispatcher dispatcher;

        #endregion

        /// <summary>
        /// Starts at 50, the same floor that CanLowerISO enforces, so ISO down stays disabled until
        /// ISO is raised or a poll reports more.
        /// </summary>
        int iso = 50;
        /// <summary>
        /// Start value for the doubling and halving steps; with the default limit of 125_000,
        /// shutter up goes 8_000 → 16_000 → 32_000 → 64_000 → 125_000, because Math.Min clamps the
        /// last doubling.
        /// </summary>
        long shutterSpeed = 8_000;
        /// <summary>
        /// Kept within 0 to 15 by the stop commands' CanExecute checks; a polled value is shown as
        /// reported.
        /// </summary>
        int exposureStops = 0;
        /// <summary>
        /// Zoom and focus both start at 1; zoom out never goes below 1, while focus far can go down
        /// to 0.
        /// </summary>
        float zoomValue = 1.0f;
        float focusValue = 1.0f;
        /// <summary>
        /// maxFocus and maxZoom are the upper clamps of the near-focus and zoom-in commands; both
        /// start at 10 and are replaced by polled MaxFocus and MaxZoom.
        /// </summary>
        float maxFocus = 10;
        float maxZoom = 10;
        /// <summary>
        /// Shown only; these limits come from the poll and no command here sends them.
        /// </summary>
        int farLimit = 100;
        int nearLimit = 0;
        /// <summary>
        /// Starts at 80 and changes through SetJpegQuality, either from the quality command or from
        /// the poll.
        /// </summary>
        int jpegQuality = 80;

        bool isManualExposure;
        /// <summary>
        /// Shown until the camera reports its nickname; SetNicknameCmd sends whatever this field
        /// holds when it runs.
        /// </summary>
        string nickname = "NEMO";
        /// <summary>
        /// Upper clamp of shutter up; the limit commands change it, and ResetShutterLimitCmd
        /// restores DefaultShutterLimit.
        /// </summary>
        long shutterLimit = DefaultShutterLimit;
        /// <summary>
        /// Shows "n/a" until a poll reports the lens.
        /// </summary>
        private string lensType = "n/a";
        /// <summary>
        /// JPEG is assumed until the format command or a poll says otherwise.
        /// </summary>
        bool isJpeg = true;
        /// <summary>
        /// isScriptRunning, isLiveTransfer and isBusy change only through Update; no command here
        /// sends them.
        /// </summary>
        bool isScriptRunning = false;
        bool isLiveTransfer = false;
        bool isBusy = false;
        bool isShutterLocked = false;
        /// <summary>
        /// isFocusing, isMonoEnabled, isAFRegionEnabled and isFocusBusy likewise only show polled
        /// values.
        /// </summary>
        bool isFocusing = false;
        bool isMonoEnabled = false;
        /// <summary>
        /// Holds a FocusRange label such as "5m", set by AFModeCmd or by the poll; it stays empty
        /// until either happens.
        /// </summary>
        string focusLimit = "";
        /// <summary>
        /// No initializer, so it starts at 0 until a command or a poll sets it.
        /// </summary>
        float exposureValue;
        bool isAFRegionEnabled = false;
        bool isManualFocus = false;
        bool isFocusBusy = false;

        private RestHelper restHelper;
        private bool resetCameraOnFailure;

        #endregion

        #region Commands

        RelayCommand reinitializeCameraCmd;
        RelayCommand restartCameraCmd;
        RelayCommand zoomInCmd;
        RelayCommand zoomOutCmd;
        RelayCommand granularZoomInCmd;
        RelayCommand granularZoomOutCmd;
        RelayCommand shutterUpCmd;
        RelayCommand shutterDownCmd;
        RelayCommand shutterLimitUpCmd;
        RelayCommand shutterLimitDownCmd;
        RelayCommand isoUpCmd;
        RelayCommand isoDownCmd;
        RelayCommand exposureUpCmd;
        RelayCommand exposureDownCmd;
        RelayCommand focusFarFasterCmd;
        RelayCommand focusFarCmd;
        RelayCommand focusNearFasterCmd;
        RelayCommand focusNearCmd;
        RelayCommand<bool> setFocusCmd;
        RelayCommand<int> afModeCmd;
        RelayCommand exposureStopsUpCmd;
        RelayCommand exposureStopsDownCmd;
        RelayCommand setShutterLimitCmd;
        RelayCommand<int> setJpegQualityCmd;
        RelayCommand<int> setExposureValueCmd;
        RelayCommand<bool> setJpegImageFormatCmd;
        RelayCommand<bool> setExposureCmd;
        RelayCommand setNicknameCmd;
        RelayCommand resetShutterLimitCmd;
        RelayCommand toggleShutterCmd;

        #endregion

        /// <summary>
        /// Shutter ceiling at start and after ResetShutterLimitCmd, in the same units as
        /// ShutterSpeed, since the two are compared by Math.Min.
        /// </summary>
        const long DefaultShutterLimit = 125_000;
        /// <summary>
        /// Focus steps: 0.1 for the plain focus commands and 1 for the faster ones, both clamped to
        /// the range 0 … maxFocus.
        /// </summary>
        const float FocusStep = 0.1f;
        const float FastFocusStep = 1;
        /// <summary>
        /// Step of the granular zoom commands, against a step of 1 for ZoomIn and ZoomOut.
        /// </summary>
        const float GranularZoomStep = 0.1f;

        /// <summary>
        /// Each command sends its setting to the camera and shows it; the poll then shows what the camera reports.
        /// </summary>
        public RayfinControlVM(RestHelper restHelper, IDialogService dialogService, IDispatcher dispatcher)
        {
            // The command lambdas below look up this.restHelper each time they run, so they use
            // whatever helper the field holds then.
            this.restHelper = restHelper;
            this.dialogService = dialogService;
            this.dispatcher = dispatcher;
            // Reinitialize and restart go straight to the helper and show nothing; the camera's
            // state appears with the next poll.
            reinitializeCameraCmd = new RelayCommand(() => this.restHelper.ReinitializeCamera());
            restartCameraCmd = new RelayCommand(() => this.restHelper.RestartCamera());
            // Zoom steps by 1 between 1 and maxZoom; at 9.5 with maxZoom 10, zoom in sends 10 and
            // zoom out sends 8.5.
            zoomInCmd = new RelayCommand(() => Send(this.restHelper.SetZoom, Math.Min(zoomValue + 1, maxZoom), value => ZoomValue = value));
            zoomOutCmd = new RelayCommand(() => Send(this.restHelper.SetZoom, Math.Max(zoomValue - 1, 1), value => ZoomValue = value));
            // Granular zoom steps by 0.1 within the same 1 … maxZoom range; at 1.05, zoom out
            // sends 1 rather than 0.95.
            granularZoomInCmd = new RelayCommand(() => Send(this.restHelper.SetZoom, Math.Min(zoomValue + GranularZoomStep, maxZoom), value => ZoomValue = value));
            granularZoomOutCmd = new RelayCommand(() => Send(this.restHelper.SetZoom, Math.Max(zoomValue - GranularZoomStep, 1), value => ZoomValue = value));
            // Shutter speed doubles up to shutterLimit and halves down to 1; with integer division
            // 3 halves to 1, and 1 halves to 0, which Math.Max raises back to 1.
            shutterUpCmd = new RelayCommand(() => Send(this.restHelper.SetShutterSpeed, Math.Min(shutterSpeed * 2, shutterLimit), value => ShutterSpeed = value));
            shutterDownCmd = new RelayCommand(() => Send(this.restHelper.SetShutterSpeed, Math.Max(shutterSpeed / 2, 1), value => ShutterSpeed = value));
            // The limit doubles with no ceiling and halves to a floor of 1; from 125_000 it goes
            // to 250_000 or 62_500.
            shutterLimitUpCmd = new RelayCommand(() => Send(this.restHelper.SetShutterLimit, shutterLimit * 2, value => ShutterLimit = value));
            shutterLimitDownCmd = new RelayCommand(() => Send(this.restHelper.SetShutterLimit, Math.Max(shutterLimit / 2, 1), value => ShutterLimit = value));
            // Makes the current shutter speed the new limit, so shutter up then stops at the speed
            // set now.
            setShutterLimitCmd = new RelayCommand(() => Send(this.restHelper.SetShutterLimit, shutterSpeed, value => ShutterLimit = value));
            resetShutterLimitCmd = new RelayCommand(() => Send(this.restHelper.SetShutterLimit, DefaultShutterLimit, value => ShutterLimit = value));
            // Sends the opposite of the shown lock state. Two quick presses before a poll toggle
            // it back, because the second press reads the field the first one set.
            toggleShutterCmd = new RelayCommand(() => Send(this.restHelper.SetShutterLock, !isShutterLocked, value => IsShutterLocked = value));
            // ISO doubles without a ceiling and halves with integer division. CanLowerISO disables
            // halving at 50 or below, so 100 goes to 50 and stops, while 75 goes to 37.
            isoUpCmd = new RelayCommand(() => Send(this.restHelper.SetIso, iso * 2, value => ISO = value));
            isoDownCmd = new RelayCommand(() => Send(this.restHelper.SetIso, iso / 2, value => ISO = value), () => CanLowerISO);
            // Exposure value moves by whole steps with no bound; the int command sets it directly
            // after converting it to float.
            exposureUpCmd = new RelayCommand(() => Send(this.restHelper.SetExposureValue, exposureValue + 1, value => ExposureValue = value));
            exposureDownCmd = new RelayCommand(() => Send(this.restHelper.SetExposureValue, exposureValue - 1, value => ExposureValue = value));
            setExposureValueCmd = new RelayCommand<int>(exposure => Send(this.restHelper.SetExposureValue, (float)exposure, value => ExposureValue = value));
            // The bound parameter decides manual (true) or automatic (false); the current state
            // isn't consulted.
            setExposureCmd = new RelayCommand<bool>(isManual => Send(this.restHelper.SetManualExposure, isManual, value => IsManualExposure = value));
            // Stops step by 1 only while the result stays within 0 … 15: up is enabled below 15
            // and down above 0.
            exposureStopsUpCmd = new RelayCommand(() => Send(this.restHelper.SetExposureStops, exposureStops + 1, value => ExposureStops = value), () => CanExposureStopsUp);
            exposureStopsDownCmd = new RelayCommand(() => Send(this.restHelper.SetExposureStops, exposureStops - 1, value => ExposureStops = value), () => CanExposureStopsDown);
            // Far lowers the focus value and near raises it, each clamped to 0 … maxFocus. At
            // 0.05, focus far sends 0; at 9.5 with maxFocus 10, near-faster sends 10.
            focusFarCmd = new RelayCommand(() => Send(this.restHelper.SetFocus, Math.Max(focusValue - FocusStep, 0), value => FocusValue = value));
            focusFarFasterCmd = new RelayCommand(() => Send(this.restHelper.SetFocus, Math.Max(focusValue - FastFocusStep, 0), value => FocusValue = value));
            focusNearCmd = new RelayCommand(() => Send(this.restHelper.SetFocus, Math.Min(focusValue + FocusStep, maxFocus), value => FocusValue = value));
            focusNearFasterCmd = new RelayCommand(() => Send(this.restHelper.SetFocus, Math.Min(focusValue + FastFocusStep, maxFocus), value => FocusValue = value));
            // Switches manual focus on or off as the bound parameter says.
            setFocusCmd = new RelayCommand<bool>(isManual => Send(this.restHelper.SetManualFocus, isManual, value => IsManualFocus = value));
            // Takes the selected index into FocusRange and sends its label, not the index. Index 2
            // sends "5m"; an index outside 0 … 10 throws ArgumentOutOfRangeException from the
            // list.
            afModeCmd = new RelayCommand<int>(index => Send(this.restHelper.SetFocusLimit, FocusRange[index], value => FocusLimit = value));
            // True selects JPEG; showing it also raises ImageFormatChanged when the value changes.
            setJpegImageFormatCmd = new RelayCommand<bool>(isJpeg => Send(this.restHelper.SetImageFormat, isJpeg, value => IsJpeg = value));
            // Quality is shown through SetJpegQuality, the same path Update uses for the polled
            // JPEGQuality.
            setJpegQualityCmd = new RelayCommand<int>(quality => Send(this.restHelper.SetJpegQuality, quality, SetJpegQuality));
            // Sends the nickname already bound into the field and shows nothing, since the field
            // is already the shown value.
            setNicknameCmd = new RelayCommand(() => this.restHelper.SetNickname(nickname));
        }

        /// <summary>
        /// Sends a setting, then shows it until the camera reports another value.
        /// </summary>
        void Send<T>(Action<T> send, T value, Action<T> show)
        {
            // Sending comes first, so if the helper throws, the shown value stays as it was.
            send(value);
            // Shows the value that was sent, not a reply; the camera's own value arrives only with
            // the next Update.
            show(value);
        }

        /// <summary>
        /// Shows what the camera reports in a polled state.
        /// </summary>
        public void Update(RayfinState state)
        {
            // Keys are the property names through nameof, so renaming a property also changes the
            // key read from the state.
            state.Read<int>(nameof(ISO), value => ISO = value);
            state.Read<long>(nameof(ShutterSpeed), value => ShutterSpeed = value);
            state.Read<long>(nameof(ShutterLimit), value => ShutterLimit = value);
            state.Read<bool>(nameof(IsShutterLocked), value => IsShutterLocked = value);
            state.Read<float>(nameof(ExposureValue), value => ExposureValue = value);
            state.Read<bool>(nameof(IsManualExposure), value => IsManualExposure = value);
            state.Read<int>(nameof(ExposureStops), value => ExposureStops = value);
            state.Read<float>(nameof(FocusValue), value => FocusValue = value);
            state.Read<float>(nameof(MaxFocus), value => MaxFocus = value);
            state.Read<bool>(nameof(IsManualFocus), value => IsManualFocus = value);
            state.Read<string>(nameof(FocusLimit), value => FocusLimit = value);
            state.Read<int>(nameof(FarLimit), value => FarLimit = value);
            state.Read<int>(nameof(NearLimit), value => NearLimit = value);
            state.Read<bool>(nameof(IsAFRegionEnabled), value => IsAFRegionEnabled = value);
            state.Read<bool>(nameof(IsFocusing), value => IsFocusing = value);
            state.Read<bool>(nameof(IsFocusBusy), value => IsFocusBusy = value);
            state.Read<float>(nameof(ZoomValue), value => ZoomValue = value);
            state.Read<float>(nameof(MaxZoom), value => MaxZoom = value);
            state.Read<bool>(nameof(IsJpeg), value => IsJpeg = value);
            // JPEGQuality is read through SetJpegQuality, like the quality command's show step.
            state.Read<int>(nameof(JPEGQuality), SetJpegQuality);
            state.Read<string>(nameof(Nickname), value => Nickname = value);
            state.Read<string>(nameof(LensType), value => LensType = value);
            state.Read<bool>(nameof(IsBusy), value => IsBusy = value);
            state.Read<bool>(nameof(IsScriptRunning), value => IsScriptRunning = value);
            state.Read<bool>(nameof(IsLiveTransfer), value => IsLiveTransfer = value);
            // Reads run in this fixed order, so a binding can see one field of a poll change
            // before the next field of the same poll does.
            state.Read<bool>(nameof(IsMonoEnabled), value => IsMonoEnabled = value);
        }

        #region Properties
        [JsonIgnore]
        public float MaxFocus
        {
            get
            {
                return maxFocus;
            }
            set
            {
                // There is no equality check here, so each set raises PropertyChanged even when
                // the value is unchanged; ExposureValue and IsMonoEnabled do the same.
                maxFocus = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Gates ExposureStopsDownCmd: lowering is allowed only above 0.
        /// </summary>
        bool CanExposureStopsDown
        {
            get
            {
                return exposureStops > 0;
            }
        }

        /// <summary>
        /// Gates ExposureStopsUpCmd: raising is allowed only below 15, so 15 is the highest stop a
        /// command sends.
        /// </summary>
        bool CanExposureStopsUp
        {
            get
            {
                return exposureStops < 15;
            }
        }
        [JsonIgnore]
        public RelayCommand ShutterDownCmd
        {
            get { return shutterDownCmd; }
        }
        [JsonIgnore]
        public bool IsManualExposure
        {
            get
            {
                return isManualExposure;
            }
            set
            {
                // Most setters return early on an equal value, so a poll that repeats the shown
                // value raises no PropertyChanged.
                if (isManualExposure == value)
                {
                    return;
                }
                isManualExposure = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand ZoomOutCmd
        {
            get { return zoomOutCmd; }
        }
        [JsonIgnore]
        public int JPEGQuality
        {
            get { return jpegQuality; }
            set
            {
                if (jpegQuality == value)
                {
                    return;
                }
                jpegQuality = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand FocusNearFasterCmd
        {
            get { return focusNearFasterCmd; }
        }
        /// <summary>
        /// Nickname, Id and ResetCameraOnFailure are the only public properties here without
        /// [JsonIgnore], so they alone are written when this object is serialized with
        /// System.Text.Json.
        /// </summary>
        public string Nickname
        {
            get
            {
                return nickname;
            }
            set
            {
                if (nickname == value)
                {
                    return;
                }
                nickname = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public int FarLimit
        {
            get
            {
                return farLimit;
            }
            set
            {
                if (farLimit == value)
                {
                    return;
                }
                farLimit = value;

                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand SetShutterLimitCmd
        {
            get { return setShutterLimitCmd; }
        }
        [JsonIgnore]
        public RelayCommand ZoomInCmd
        {
            get { return zoomInCmd; }
        }
        [JsonIgnore]
        public int ExposureStops
        {
            get { return exposureStops; }
            set
            {
                if  (exposureStops==value)
                {
                    return;
                }
                exposureStops = value;
                RaisePropertyChanged();

            }
        }
        [JsonIgnore]
        public bool IsScriptRunning
        {
            get
            {
                return isScriptRunning;
            }
            set
            {
                if (isScriptRunning == value)
                {
                    return;
                }
                isScriptRunning = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand<int> SetJpegQualityCmd
        {
            get { return setJpegQualityCmd; }
        }
        [JsonIgnore]
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {

                if (isBusy == value)
                {
                    return;
                }
                isBusy = value;
                RaisePropertyChanged();

            }
        }
        [JsonIgnore]
        public RelayCommand<int> AFModeCmd
        {
            get { return afModeCmd; }
        }
        [JsonIgnore]
        public RelayCommand<bool> SetJpegImageFormatCmd
        {
            get { return setJpegImageFormatCmd; }
        }
        [JsonIgnore]
        public RelayCommand ShutterLimitDownCmd
        {
            get { return shutterLimitDownCmd; }
        }
        [JsonIgnore]
        public RelayCommand GranularZoomOutCmd
        {
            get { return granularZoomOutCmd; }
        }
        [JsonIgnore]
        public RelayCommand ShutterUpCmd
        {
            get { return shutterUpCmd; }
        }
        [JsonIgnore]
        public RelayCommand ExposureUpCmd
        {
            get { return exposureUpCmd; }
        }
        [JsonIgnore]
        public float ExposureValue
        {
            get
            {
                return exposureValue;
            }
            set
            {
                exposureValue = value;
                RaisePropertyChanged();

            }
        }
        /// <summary>
        /// Method form of the JPEGQuality setter, so it can be passed as an Action&lt;int&gt; both
        /// to Send and to state.Read.
        /// </summary>
        void SetJpegQuality(int quality)
        {
            JPEGQuality = quality;
        }

        [JsonIgnore]
        public RelayCommand ReinitializeCameraCmd
        {
            get { return reinitializeCameraCmd; }
        }


        [JsonIgnore]
        public RelayCommand GranularZoomInCmd
        {
            get { return granularZoomInCmd; }
        }
        [JsonIgnore]
        public RelayCommand ResetShutterLimitCmd
        {
            get { return resetShutterLimitCmd; }
        }
        [JsonIgnore]
        public bool IsMonoEnabled
        {
            get
            {
                return isMonoEnabled;
            }
            set
            {
                isMonoEnabled = value;

                RaisePropertyChanged();
            }
        }

        [JsonIgnore]
        public RelayCommand FocusFarFasterCmd
        {
            get { return focusFarFasterCmd; }
        }
        [JsonIgnore]
        public RelayCommand SetNicknameCmd
        {
            get { return setNicknameCmd; }
        }
        [JsonIgnore]
        public RelayCommand ISODownCmd
        {
            get { return isoDownCmd; }
        }
        [JsonIgnore]
        public int ISO
        {
            get
            {
                return iso;
            }
            set
            {
                if (iso == value)
                {
                    return;
                }
                iso = value;
                RaisePropertyChanged();
            }
        }

        [JsonIgnore]
        public RelayCommand FocusFarCmd
        {
            get { return focusFarCmd; }
        }
        [JsonIgnore]
        public RelayCommand RestartCameraCmd
        {
            get { return restartCameraCmd; }
        }
        [JsonIgnore]
        public string FocusLimit
        {
            get
            {
                return focusLimit;
            }
            set
            {
                if (focusLimit == value)
                {
                    return;
                }
                focusLimit = value;
                RaisePropertyChanged();

            }
        }
        [JsonIgnore]
        public RelayCommand ExposureStopsUpCmd
        {
            get { return exposureStopsUpCmd; }
        }
        [JsonIgnore]
        public int NearLimit
        {
            get
            {
                return nearLimit;
            }
            set
            {
                if (nearLimit == value)
                {
                    return;
                }
                nearLimit = value;
                RaisePropertyChanged();

            }
        }
        [JsonIgnore]
        public RelayCommand ExposureDownCmd
        {
            get { return exposureDownCmd; }
        }
        [JsonIgnore]
        public bool IsFocusing
        {
            get { return isFocusing; }
            set
            {
                if (isFocusing == value)
                {
                    return;
                }
                isFocusing = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand<bool> SetExposureCmd
        {
            get { return setExposureCmd; }
        }
        [JsonIgnore]
        public RelayCommand<int> SetExposureValueCmd
        {
            get { return setExposureValueCmd; }
        }
        [JsonIgnore]
        public long ShutterSpeed
        {
            get { return shutterSpeed; }
            set
            {
                if (shutterSpeed == value)
                {
                    return;
                }
                shutterSpeed = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public float ZoomValue
        {
            get
            {
                return zoomValue;
            }
            set
            {
                if (zoomValue == value)
                {
                    return;
                }
                zoomValue = value;

                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand ISOUpCmd
        {
            get { return isoUpCmd; }
        }
        [JsonIgnore]
        public long ShutterLimit
        {
            get
            {
                return shutterLimit;
            }
            set
            {
                if (shutterLimit == value)
                {
                    return;
                }
                shutterLimit = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public bool IsAFRegionEnabled
        {
            get
            {
                return isAFRegionEnabled;
            }
            set
            {
                if (isAFRegionEnabled == value)
                {
                    return;
                }
                isAFRegionEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nothing in this class assigns Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        [JsonIgnore]
        public RelayCommand ExposureStopsDownCmd
        {
            get { return exposureStopsDownCmd; }
        }
        [JsonIgnore]
        public bool IsShutterLocked
        {
            get
            {
                return isShutterLocked;
            }
            set
            {
                if (isShutterLocked == value)
                {
                    return;
                }
                isShutterLocked = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand FocusNearCmd
        {
            get { return focusNearCmd; }
        }
        [JsonIgnore]
        public RelayCommand<bool> SetFocusCmd
        {
            get { return setFocusCmd; }
        }
        [JsonIgnore]
        public bool IsJpeg
        {
            get
            {
                return isJpeg;
            }
            set
            {
                if (isJpeg == value)
                {
                    return;
                }
                isJpeg = value;
                RaisePropertyChanged();
                // Raised after PropertyChanged and only on a real change, with the new value (true
                // for JPEG); both the format command and the poll can raise it.
                ImageFormatChanged?.Invoke(this,value);
            }
        }
        public event EventHandler<bool>? ImageFormatChanged;
        [JsonIgnore]
        public string LensType
        {
            get
            {
                return lensType;
            }
            set
            {
                if (lensType == value)
                {
                    return;
                }
                lensType = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand ShutterLimitUpCmd
        {
            get { return shutterLimitUpCmd; }
        }
        [JsonIgnore]
        public bool IsManualFocus
        {
            get
            {
                return isManualFocus;
            }
            set
            {
                if (isManualFocus == value)
                {
                    return;
                }
                isManualFocus = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public bool IsFocusBusy
        {
            get
            {
                return isFocusBusy;
            }
            set
            {
                if (isFocusBusy==value)
                {
                    return;
                }
                isFocusBusy = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Gates ISODownCmd; 50 is also the field's starting value.
        /// </summary>
        bool CanLowerISO
        {
            get { return iso > 50; }
        }
        [JsonIgnore]
        public bool IsLiveTransfer
        {
            get
            {
                return isLiveTransfer;
            }
            set
            {
                if (isLiveTransfer == value)
                {
                    return;
                }
                isLiveTransfer = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public float FocusValue
        {
            get
            {
                return focusValue;
            }
            set
            {
                if (focusValue == value)
                {
                    return;
                }
                focusValue = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Completes at once and ignores the clone, so applying a settings copy changes nothing on
        /// this object.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            return Task.CompletedTask;
        }
        [JsonIgnore]
        public List<string> FocusRange { get; } = new() { "20m", "10m", "5m", "3m", "2m", "1m", ".80m", ".66m", ".50m", ".33m", ".19m" };
        [JsonIgnore]
        public float MaxZoom
        {
            get
            {
                return maxZoom;
            }
            set
            {
                if (maxZoom==value)
                {
                    return;
                }
                maxZoom = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public RelayCommand ToggleShutterCmd
        {
            get { return toggleShutterCmd; }

        }
        public bool ResetCameraOnFailure
        {
            get
            {
                return resetCameraOnFailure;
            }
            set
            {
                if (resetCameraOnFailure == value) { return; }

                resetCameraOnFailure = value;

            }
        }

        #endregion
    }
}

/*
 * Mirrors the camera's clock into bindable properties by handling each change event of the shared
 * RayfinTimeService. It also offers the commands that set the camera's time, time zone and NTP
 * settings. The time zones come from the ones the PC knows, keyed by Id. Each command reads the
 * values held here when it runs, so a value the camera reports can replace what the user typed
 * before the command is used.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SymeBex.Attributes;
using SymeBex.Converters;
using SymeBex.Enums;
using SymeBex.Extras;
using System;
using System.Collections.Generic;

namespace DravaFen.Features.Rayfin
{
    public class RayfinTimeVM : ObservableObject
    {
        /// <summary>
        /// Shown as NtpServer until the camera reports a server or the user types one.
        /// </summary>
        private const string DefaultNTPServer = "pool.ntp.org";

        private readonly IDialogService dialog;

        private readonly RayfinTimeService rayfinTimeService;

        private RayfinClockMode clockMode;

        /// <summary>
        /// No code here changes this, so SetTimeCmd sends GNSS as the mode.
        /// </summary>
        private RayfinClockMode clockModeToSet = RayfinClockMode.GNSS;

        private RelayCommand driftThresholdChangedCmd;

        private RelayCommand enableNTPCmd;

        private double ntpClockDrift;

        private double ntpClockDriftThreshold;

        private string ntpServerAddress;

        private RelayCommand setTimeCmd;

        private RelayCommand setTimeZoneCmd;

        private DateTime systemDateTime;

        private string timeZone;

        /// <summary>
        /// The zone picked in the view, as its Id and display name; SetTimeZoneCmd sends only the
        /// Id.
        /// </summary>
        private KeyValuePair<string, string> timeZoneToSet;

        public RayfinTimeVM(RayfinTimeService rayfinTimeService, IDialogService dialog)
        {
            this.rayfinTimeService = rayfinTimeService;
            this.dialog = dialog;
            ntpServerAddress = DefaultNTPServer;
            TimeZones = new ObservableDictionary<string, string>();
            foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
            {
                // Keyed by Id, which is what SetTimeZoneCmd sends, with the display name as the
                // value.
                TimeZones[zone.Id] = zone.DisplayName;
            }

            rayfinTimeService.TimeZoneChanged += OnTimeZoneChanged;
            rayfinTimeService.ClockModeChanged += OnClockModeChanged;
            // SystemDateTimeChanged also fires from the service's timer thread, so SystemDateTime
            // changes can be announced off the UI thread.
            rayfinTimeService.SystemDateTimeChanged += OnSystemDateTimeChanged;
            rayfinTimeService.NtpClockDriftChanged += OnNtpClockDriftChanged;
            rayfinTimeService.NtpClockDriftThresholdChanged += OnNtpClockDriftThresholdChanged;
            rayfinTimeService.NtpServerChanged += OnNtpServerChanged;
            // Sends the PC's local time at the moment the command runs.
            SetTimeCmd = new RelayCommand(() => this.rayfinTimeService.SetTime(DateTime.Now, clockModeToSet));
            SetTimeZoneCmd = new RelayCommand(() => this.rayfinTimeService.SetTimeZone(timeZoneToSet.Key));
            // Sends the server field, which holds the default, the user's entry or the camera's
            // report, whichever came last.
            EnableNTPCmd = new RelayCommand(() => this.rayfinTimeService.EnableNTP(ntpServerAddress, ntpClockDriftThreshold));
            DriftThresholdChangedCmd = new RelayCommand(() => this.rayfinTimeService.SetNtpClockDriftThreshold(ntpClockDriftThreshold));
        }

        [Converter(typeof(StringToRayfinClockMode))]
        public RayfinClockMode ClockMode { get => clockMode; set => Set(ref clockMode, value); }

        private void OnTimeZoneChanged(object sender, string e)
        {
            TimeZone = e;
        }

        private void OnClockModeChanged(object sender, RayfinClockMode e)
        {
            ClockMode = e;
        }

        private void OnSystemDateTimeChanged(object sender, DateTime e)
        {
            SystemDateTime = e;
        }

        private void OnNtpClockDriftChanged(object sender, double e)
        {
            NtpClockDrift = e;
        }

        public RelayCommand SetTimeCmd { get; }

        public KeyValuePair<string, string> TimeZoneToSet
        {
            get => timeZoneToSet;
            set => Set(ref timeZoneToSet, value);
        }

        /// <summary>
        /// Both the view and the service's event set this, so a changed camera threshold replaces
        /// what the user typed.
        /// </summary>
        public double NtpClockDriftThreshold { get => ntpClockDriftThreshold; set => Set(ref ntpClockDriftThreshold, value); }

        private void OnNtpClockDriftThresholdChanged(object sender, double e)
        {
            NtpClockDriftThreshold = e;
        }

        public RelayCommand DriftThresholdChangedCmd { get; }

        public string TimeZone { get => timeZone; set => Set(ref timeZone, value); }

        public double NtpClockDrift { get => ntpClockDrift; set => Set(ref ntpClockDrift, value); }

        public RayfinClockMode ClockModeToSet => clockModeToSet;

        public RelayCommand SetTimeZoneCmd { get; }

        public string NtpServer { get => ntpServerAddress; set => Set(ref ntpServerAddress, value); }

        [Converter(typeof(StringToDateTime))]
        public DateTime SystemDateTime { get => systemDateTime; set => Set(ref systemDateTime, value); }

        private void OnNtpServerChanged(object sender, string e)
        {
            NtpServer = e;
        }

        public ObservableDictionary<string, string> TimeZones { get; }

        public RelayCommand EnableNTPCmd { get; }
    }
}

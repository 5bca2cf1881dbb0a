using SoldeNia.WPF.Infrastructure.Communication;
using SymeBex.Attributes;
using SymeBex.Converters;
using SymeBex.Enums;
using System;
using System.Net.Http;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Holds the camera clock state and raises an event for each value that changes, so view models
    /// can mirror it without polling.
    /// </summary>
    public class RayfinTimeService
    {
        private readonly RestHelper restHelper;

        private DateTime systemDateTime;

        private Timer timer;

        private string timeZone;

        private RayfinClockMode clockMode;

        private string ntpServerAddress;

        /// <summary>
        /// A separate timer for NTP drift readings, apart from the general timer.
        /// </summary>
        private Timer driftTimer;

        private double ntpClockDrift;

        /// <summary>
        /// The drift limit is kept beside the measured drift so the two can be compared.
        /// </summary>
        private double ntpClockDriftThreshold;

        private TimeSpan cameraTimeOffset;

        public DateTime SystemDateTime => systemDateTime;

        public event EventHandler<string> TimeZoneChanged;

        public double NtpClockDriftThreshold => ntpClockDriftThreshold;

        public event EventHandler<double> NtpClockDriftThresholdChanged;

        public event EventHandler<DateTime> SystemDateTimeChanged;

        public event EventHandler<double> NtpClockDriftChanged;

        public string TimeZone => timeZone;

        public event EventHandler<RayfinClockMode> ClockModeChanged;

        /// <summary>
        /// The clock mode is converted from its string form through StringToRayfinClockMode.
        /// </summary>
        [Converter(typeof(StringToRayfinClockMode))]
        public RayfinClockMode ClockMode => clockMode;

        public string NtpServer => ntpServerAddress;

        public double NtpClockDrift => ntpClockDrift;

        public event EventHandler<string> NtpServerChanged;
    }
}

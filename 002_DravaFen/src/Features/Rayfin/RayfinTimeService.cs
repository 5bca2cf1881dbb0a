/*
 * Keeps the clock values a camera reports in polled states and raises an event for a value only
 * when it changes; RayfinTimeVM listens to these events. Once the camera reports its time, a
 * repeating one-second timer shows that time running on. It does so as the PC clock plus the
 * offset measured at the last report. The setter methods forward to RestHelper, whose calls wait
 * for the camera's answer.
 */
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
    public class RayfinTimeService
    {
        private readonly RestHelper restHelper;

        private DateTime systemDateTime;

        /// <summary>
        /// Repeats every second once started; the Start in Update changes nothing while the timer
        /// already runs.
        /// </summary>
        private Timer timer;

        private string timeZone;

        private RayfinClockMode clockMode;

        private string ntpServerAddress;

        private Timer driftTimer;

        private double ntpClockDrift;

        private double ntpClockDriftThreshold;

        /// <summary>
        /// Camera time minus PC time at the last report. Example: the camera reports 12:00:05 when
        /// the PC reads 12:00:00, which gives +5 s, so each tick shows PC time plus 5 s.
        /// </summary>
        private TimeSpan cameraTimeOffset;

        public RayfinTimeService(RestHelper restHelper)
        {
            this.restHelper = restHelper;
            timer = new Timer(1000);
            // Elapsed runs on a thread-pool thread, so SystemDateTimeChanged from a tick is raised
            // there. The one from Update is raised on the caller's thread.
            timer.Elapsed += (sender, e) => SetSystemDateTime(DateTime.Now + cameraTimeOffset);
        }

        /// <summary>
        /// Takes the clock values the camera reports in a polled state; once it has reported its time,
        /// that time runs on here each second.
        /// </summary>
        public void Update(RayfinState state)
        {
            state.Read<DateTime>(nameof(SystemDateTime), time =>
            {
                cameraTimeOffset = time - DateTime.Now;
                // Raised on every report of the time, even an unchanged one, unlike the values
                // that pass through Change.
                SetSystemDateTime(time);
                timer.Start();
            });
            state.Read<string>(nameof(TimeZone), zone => Change(ref timeZone, zone, TimeZoneChanged));
            state.Read<string>(nameof(ClockMode), mode =>
            {
                // A mode name that doesn't parse leaves the previous mode in place.
                if (Enum.TryParse(mode, out RayfinClockMode value))
                {
                    Change(ref clockMode, value, ClockModeChanged);
                }
            });
            state.Read<string>(nameof(NtpServer), server => Change(ref ntpServerAddress, server, NtpServerChanged));
            state.Read<double>(nameof(NtpClockDrift), drift => Change(ref ntpClockDrift, drift, NtpClockDriftChanged));
            state.Read<double>(nameof(NtpClockDriftThreshold), threshold => Change(ref ntpClockDriftThreshold, threshold, NtpClockDriftThresholdChanged));
        }

        /// <summary>
        /// Sets the camera's clock to the time given; the camera then follows the clock mode given.
        /// </summary>
        public void SetTime(DateTime time, RayfinClockMode clockMode) => restHelper.SetTime(time, clockMode.ToString());

        public void SetTimeZone(string timeZone) => restHelper.SetTimeZone(timeZone);

        public void EnableNTP(string server, double driftThreshold) => restHelper.EnableNTP(server, driftThreshold);

        public void SetNtpClockDriftThreshold(double driftThreshold) => restHelper.SetNtpClockDriftThreshold(driftThreshold);

        private void SetSystemDateTime(DateTime time)
        {
            systemDateTime = time;
            SystemDateTimeChanged?.Invoke(this, time);
        }

        /// <summary>
        /// Example: a threshold of 0.5 reported in two polls sets the field and raises
        /// NtpClockDriftThresholdChanged only once.
        /// </summary>
        private void Change<T>(ref T field, T value, EventHandler<T> changed)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                changed?.Invoke(this, value);
            }
        }

        public DateTime SystemDateTime => systemDateTime;

        public event EventHandler<string> TimeZoneChanged;

        public double NtpClockDriftThreshold => ntpClockDriftThreshold;

        public event EventHandler<double> NtpClockDriftThresholdChanged;

        public event EventHandler<DateTime> SystemDateTimeChanged;

        public event EventHandler<double> NtpClockDriftChanged;

        public string TimeZone => timeZone;

        public event EventHandler<RayfinClockMode> ClockModeChanged;

        [Converter(typeof(StringToRayfinClockMode))]
        public RayfinClockMode ClockMode => clockMode;

        public string NtpServer => ntpServerAddress;

        public double NtpClockDrift => ntpClockDrift;

        public event EventHandler<string> NtpServerChanged;
    }
}

/*
 * Shows the camera's video output format, converter type and supported modes from polled states,
 * and sends the mode the user picks. Sending starts a progress count: a one-second timer adds 1 to
 * TimeElapsed until it reaches Maximum, which is 10. IsChangingResolution stays true meanwhile, so
 * the view can show the switch taking place.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.API.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Rayfin
{
    public class RayfinVideoOutputSettingsVM : ObservableObject
    {
        /// <summary>
        /// The number of ticks the progress counts to; at one tick per UpdateTime this spans about
        /// 10 s.
        /// </summary>
        private const int UpdateFramerate = 10;

        private static readonly TimeSpan UpdateTime = TimeSpan.FromSeconds(1);

        private readonly IDispatcher dispatcher;

        private readonly RestHelper rest;

        private bool isChangingResolution;

        private int maximum;

        private string outputFormat;

        private string selectedVideoFormat;

        private RelayCommand setVideoOutputCmd;

        private int timeElapsed;

        private Timer updateProgressTimer;

        private string videoConverterType;

        public RayfinVideoOutputSettingsVM(RestHelper rest, IDispatcher dispatcher)
        {
            this.rest = rest;
            this.dispatcher = dispatcher;
            maximum = UpdateFramerate;
            SupportedVideoOutputModes = new ObservableCollection<string>();
            // AutoReset keeps its default of true, so the timer repeats until the handler stops
            // it.
            updateProgressTimer = new Timer(UpdateTime.TotalMilliseconds);
            updateProgressTimer.Elapsed += UpdateProgressTimer_Elapsed;
            SetVideoOutputCmd = new RelayCommand(SetVideoOutput);
        }

        /// <summary>
        /// Shows the output and the modes the camera reports in a polled state; the modes come as a JSON list.
        /// </summary>
        public void Update(RayfinState state)
        {
            // OutputFormat has no setter, so the field is set with the property name given.
            state.Read<string>(nameof(OutputFormat), value => Set(nameof(OutputFormat), ref outputFormat, value));
            state.Read<string>(nameof(VideoConverterType), value => VideoConverterType = value);
            // The modes arrive as a JSON array of strings, e.g. ["1080p30","720p60"], and the list
            // is cleared and refilled on each report.
            state.Read<string>(nameof(SupportedVideoOutputModes), modes =>
            {
                SupportedVideoOutputModes.Clear();
                foreach (string mode in System.Text.Json.JsonSerializer.Deserialize<string[]>(modes))
                {
                    SupportedVideoOutputModes.Add(mode);
                }
            });
        }

        /// <summary>
        /// Sends the chosen mode; the progress then runs one step a second while the camera switches.
        /// </summary>
        private void SetVideoOutput()
        {
            // RestHelper.Send waits for the camera's answer, up to its 10 s timeout, so the
            // progress starts only after that.
            rest.SetVideoOutput(selectedVideoFormat);
            // Reset to 0 so that a second switch counts from the start.
            Set(nameof(TimeElapsed), ref timeElapsed, 0);
            Set(nameof(IsChangingResolution), ref isChangingResolution, true);
            updateProgressTimer.Start();
        }

        private void UpdateProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread. Example: the ticks raise TimeElapsed to 1, 2 … 10, and
            // at 10 the timer stops and IsChangingResolution clears.
            Set(nameof(TimeElapsed), ref timeElapsed, timeElapsed + 1);
            if (timeElapsed >= maximum)
            {
                updateProgressTimer.Stop();
                Set(nameof(IsChangingResolution), ref isChangingResolution, false);
            }
        }

        public int Maximum => maximum;

        public bool IsChangingResolution => isChangingResolution;

        public ObservableCollection<string> SupportedVideoOutputModes { get; }

        public string VideoConverterType
        {
            get => videoConverterType;
            set => Set(ref videoConverterType, value);
        }

        public string SelectedVideoFormat
        {
            get => selectedVideoFormat;
            set => Set(ref selectedVideoFormat, value);
        }

        public string OutputFormat => outputFormat;

        public int TimeElapsed => timeElapsed;

        public RelayCommand SetVideoOutputCmd { get; }
    }
}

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
        /// Progress is refreshed ten times for each update period.
        /// </summary>
        private const int UpdateFramerate = 10;

        /// <summary>
        /// One second per progress step.
        /// </summary>
        private static readonly TimeSpan UpdateTime = TimeSpan.FromSeconds(1);

        private readonly IDispatcher dispatcher;

        private readonly RestHelper rest;

        /// <summary>
        /// True while the output resolution is being changed, so the view can show progress.
        /// </summary>
        private bool isChangingResolution;

        /// <summary>
        /// The top value of the progress bar, reached as TimeElapsed grows.
        /// </summary>
        private int maximum;

        private string outputFormat;

        private string selectedVideoFormat;

        private RelayCommand setVideoOutputCmd;

        private int timeElapsed;

        private Timer updateProgressTimer;

        private string videoConverterType;

        public int Maximum => maximum;

        public bool IsChangingResolution => isChangingResolution;

        public ObservableCollection<string> SupportedVideoOutputModes { get; }

        /// <summary>
        /// An auto-property that never reads videoConverterType.
        /// </summary>
        public string VideoConverterType { get; set; }

        public string SelectedVideoFormat => selectedVideoFormat;

        public string OutputFormat => outputFormat;

        public int TimeElapsed => timeElapsed;

        public RelayCommand SetVideoOutputCmd { get; }
    }
}

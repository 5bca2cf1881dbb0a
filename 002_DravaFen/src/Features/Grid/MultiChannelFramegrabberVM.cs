using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.RDI;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Windows;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Takes frame grabs and controls RDI on every channel at once, and reports each saved picture.
    /// </summary>
    public class MultiChannelFramegrabberVM : ObservableObject, IPictureSavedNotifier
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// Each frame grab service is paired with the path parser that names its files.
        /// </summary>
        private readonly IEnumerable<(FrameGrabService service, IPathParsingService pathParsingService)> frameGrabServices;
        private readonly GridPathSourceService gridPathSourceService;
        private readonly PathService pathService;
        private readonly List<PathService> picturePathServices;
        private readonly PictureSavingService pictureSavingService;
        private readonly IEnumerable<RDIVM> rdiVMs;
        private readonly MultiChannelRecorder recorder;
        private readonly ITimeSourceService timeSource;
        private RelayCommand startRDICmd;
        private RelayCommand stopRDICmd;
        private RelayCommand takeFramegrabsCmd;

        public event EventHandler<string>? OnFileEvent;

        public event EventHandler<string>? FramegrabTaken;

        public event EventHandler<PictureSavedEventArgs>? PictureSaved;

        /// <summary>
        /// Path template used to name the frame grabs.
        /// </summary>
        public string PathTemplate { get; set; }

        [JsonIgnore]
        public RelayCommand StopRDICmd { get; }

        [JsonIgnore]
        public RelayCommand StartRDICmd { get; }

        [JsonIgnore]
        public RelayCommand TakeFramegrabsCmd { get; }
    }
}

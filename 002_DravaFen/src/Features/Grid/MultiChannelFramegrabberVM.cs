using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.RDI;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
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
        private readonly IEnumerable<(IAsyncPictureTaker service, IPathParsingService pathParsingService)> frameGrabServices;
        private readonly GridPathSourceService gridPathSourceService;
        private readonly PathService pathService;
        private readonly List<PathService> picturePathServices;
        private readonly PictureSavingService pictureSavingService;
        private readonly IEnumerable<RDIVM> rdiVMs;
        private List<RDIVM> started = [];
        private readonly MultiChannelRecorder recorder;
        private readonly ITimeSourceService timeSource;
        private RelayCommand startRDICmd;
        private RelayCommand stopRDICmd;
        private RelayCommand takeFramegrabsCmd;

        /// <summary>
        /// Each channel's picture taker (its FrameGrabService) with the path parser that names its
        /// files; the pictures go to the grid's media folder. Stop RDI also stops what Start RDI started.
        /// </summary>
        public MultiChannelFramegrabberVM(IEnumerable<(IAsyncPictureTaker service, IPathParsingService pathParsingService)> frameGrabServices, PictureSavingService pictureSavingService,
            GridPathSourceService gridPathSourceService, IEnumerable<RDIVM> rdiVMs, IDialogService dialogService)
        {
            this.frameGrabServices = frameGrabServices;
            this.pictureSavingService = pictureSavingService;
            this.gridPathSourceService = gridPathSourceService;
            this.rdiVMs = rdiVMs ?? [];
            this.dialogService = dialogService;
            takeFramegrabsCmd = new RelayCommand(async () => await TakeFramegrabsAsync());
            startRDICmd = new RelayCommand(() => (started = this.rdiVMs.ToList()).ForEach(rdi => rdi.StartRDICmd.Execute(null)));
            stopRDICmd = new RelayCommand(() => started.Union(this.rdiVMs).ToList().ForEach(rdi => rdi.StopRDICmd.Execute(null)));
        }

        public event EventHandler<string>? OnFileEvent;

        public event EventHandler<string>? FramegrabTaken;

        public event EventHandler<PictureSavedEventArgs>? PictureSaved;

        /// <summary>
        /// Path template used to name the frame grabs; while it is null they are named from the grid's
        /// media folder and templates.
        /// </summary>
        public string PathTemplate { get; set; }

        [JsonIgnore]
        public RelayCommand StopRDICmd => stopRDICmd;

        [JsonIgnore]
        public RelayCommand StartRDICmd => startRDICmd;

        [JsonIgnore]
        public RelayCommand TakeFramegrabsCmd => takeFramegrabsCmd;

        /// <summary>
        /// The same frame grab on every channel, as the grid frame grabber's launch asks for it.
        /// </summary>
        [JsonIgnore]
        public RelayCommand TakePictureCommand => takeFramegrabsCmd;

        /// <summary>
        /// Grabs a frame of every channel at once and saves each one under its channel's path; a
        /// channel whose grab fails is reported and the others are still saved.
        /// </summary>
        public async Task TakeFramegrabsAsync()
        {
            string template = PathTemplate ?? Path.Combine(gridPathSourceService.BaseDirectory ?? string.Empty, gridPathSourceService.DirectoryTemplate ?? string.Empty, gridPathSourceService.FilenameTemplate ?? string.Empty);
            await Task.WhenAll(frameGrabServices.Select(async (channel, index) =>
            {
                try
                {
                    string path = channel.pathParsingService.Parse(template) + ".jpg";
                    FileInfo file = await pictureSavingService.SavePictureAsync(await channel.service.TakePictureAsync(), path);
                    FramegrabTaken?.Invoke(this, file.FullName);
                    OnFileEvent?.Invoke(this, file.FullName);
                    PictureSaved?.Invoke(this, new PictureSavedEventArgs { SavedFile = file, ChannelNumber = index + 1 });
                }
                catch (Exception e)
                {
                    ShowError($"Channel {index + 1}: {e.Message}");
                }
            }));
        }

        private void ShowError(string message)
        {
            dialogService?.ShowDialog(message, "Frame grab", MessageBoxButton.OK);
        }
    }
}

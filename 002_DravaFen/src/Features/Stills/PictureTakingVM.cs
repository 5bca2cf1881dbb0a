using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Reflection;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// Drives picture capture from the selected taker and saver and raises events for frame grabs
    /// and saved pictures.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class PictureTakingVM : ObservableObject, IPictureSavedNotifier
    {
        private readonly IDialogService dialogService;
        private readonly InputMonitorService inputMonitor;
        private readonly PathService picturePathService;
        private readonly IAsyncPictureSaver pictureSaver;
        private readonly IAsyncPictureTaker pictureTaker;
        private readonly PreviewVM previewVM;
        private readonly RayfinPathService rayfinPicturePathService;
        private bool isTakingPicture;
        private RelayCommand takeInternalPictureCmd;
        private RelayCommand takePictureCmd;
        public event EventHandler<string> FramegrabTaken;
        /// <summary>
        /// The tuple carries a channel number and a path string.
        /// </summary>
        public event EventHandler<Tuple<int, string>> PictureTaken;

        [PrimaryKey]
        public int Id { get; set; }

        public event EventHandler<PictureSavedEventArgs> PictureSaved;

        public bool IsStarted { get; private set; }

        public RelayCommand TakeInternalPictureCmd { get; }

        public bool IsTakingPicture => isTakingPicture;

        public RelayCommand TakePictureCmd { get; }
    }
}

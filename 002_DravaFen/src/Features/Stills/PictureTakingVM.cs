/*
 * Takes stills and frame grabs and saves them through the path service and the saver it was given.
 * TakePictureAsync gets bytes from the taker, and asks a PictureSourceSelectionService for the
 * internal or the topside picture. It then saves them under the current still path or, for an
 * internal still, only reports the camera's path. TakeFramegrabAsync saves a grab from the given
 * preview. SaveAsync is the shared save step and raises PictureSaved before PictureTaken or
 * FramegrabTaken. IsTakingPicture is true for the length of each TakePictureAsync call and gates
 * both picture commands.
 */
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
using System.IO;
using SymeBex.FenreRia.Interfaces;
using System.Reflection;

namespace DravaFen.Features.Stills
{
    [Obfuscation(Exclude = true)]
    public class PictureTakingVM : ObservableObject, IPictureSavedNotifier
    {
        private readonly IDialogService dialogService;
        private readonly InputMonitorService inputMonitor;
        private readonly PathService picturePathService;
        private readonly IAsyncPictureSaver pictureSaver;
        private readonly IAsyncPictureTaker pictureTaker;
        private readonly IFramegrabbable previewVM;
        private readonly RayfinPathService rayfinPicturePathService;
        private bool isTakingPicture;
        private RelayCommand takeInternalPictureCmd;
        private RelayCommand takePictureCmd;
        private RelayCommand<IFramegrabbable> takeFramegrabCommand;
        public event EventHandler<string> FramegrabTaken;
        public event EventHandler<Tuple<int, string>> PictureTaken;

        [PrimaryKey]
        public int Id { get; set; }

        public event EventHandler<PictureSavedEventArgs> PictureSaved;

        public bool IsStarted { get; private set; }

        public PictureTakingVM(IAsyncPictureTaker pictureTaker, IAsyncPictureSaver pictureSaver, PathService picturePathService, RayfinPathService rayfinPicturePathService, IFramegrabbable previewVM, IDialogService dialogService)
        {
            this.pictureTaker = pictureTaker;
            this.pictureSaver = pictureSaver;
            this.picturePathService = picturePathService;
            this.rayfinPicturePathService = rayfinPicturePathService;
            this.previewVM = previewVM;
            this.dialogService = dialogService;
        }

        /// <summary>
        /// Can run only while IsTakingPicture is false; it takes the still on the camera.
        /// </summary>
        public RelayCommand TakeInternalPictureCmd => takeInternalPictureCmd ??= new RelayCommand(async () => await TakePictureAsync(true), () => !IsTakingPicture);

        public bool IsTakingPicture
        {
            get => isTakingPicture;
            private set => Set(ref isTakingPicture, value);
        }

        public RelayCommand TakePictureCmd => takePictureCmd ??= new RelayCommand(async () => await TakePictureAsync(false), () => !IsTakingPicture);

        /// <summary>
        /// Grabs a frame from the preview it is given and saves it as a still.
        /// </summary>
        public RelayCommand<IFramegrabbable> TakeFramegrabCommand => takeFramegrabCommand ??= new RelayCommand<IFramegrabbable>(async preview => await TakeFramegrabAsync(preview));

        public IFramegrabbable SelectedPreview => previewVM;

        public PathService PicturePathService => picturePathService;

        /// <summary>
        /// Takes a still with the picture taker that keeps it where asked: topside it is saved under
        /// the still path; on the camera it stays there, under the camera's still path. A failure is
        /// shown, or, where showError is false (the API's calls and the command words), thrown to the caller.
        /// </summary>
        public async Task TakePictureAsync(bool isInternal, bool showError = true)
        {
            IsTakingPicture = true;
            try
            {
                // Only a PictureSourceSelectionService routes by isInternal; any other taker
                // ignores the flag.
                byte[] picture = await (pictureTaker is PictureSourceSelectionService source ? source.TakePictureAsync(isInternal) : pictureTaker.TakePictureAsync());
                // An internal still is not saved here. Its path comes from the camera path
                // service, and the bytes go unused.
                string path = isInternal ? rayfinPicturePathService.GetStillPath() : (await SaveAsync(picture)).FullName;
                // E.g. a still saved by a path service with Id 2 gives (2, full path of the file).
                PictureTaken?.Invoke(this, Tuple.Create(picturePathService.Id, path));
            }
            catch (Exception e) when (showError)
            {
                ShowError(e.Message);
            }
            finally
            {
                IsTakingPicture = false;
            }
        }

        /// <summary>
        /// Unlike the picture commands, this one does not set IsTakingPicture.
        /// </summary>
        public async Task TakeFramegrabAsync(IFramegrabbable preview)
        {
            try
            {
                // The frame is grabbed first and then saved, so PictureSaved fires before
                // FramegrabTaken.
                FileInfo file = await SaveAsync(await preview.TakeFramegrabAsync());
                FramegrabTaken?.Invoke(this, file.FullName);
            }
            catch (Exception e)
            {
                // Errors are always shown here; this method has no option to throw them.
                ShowError(e.Message);
            }
        }

        private void ShowError(string message)
        {
            dialogService?.ShowDialog(message, "Picture not taken", System.Windows.MessageBoxButton.OK);
        }

        private async Task<FileInfo> SaveAsync(byte[] picture)
        {
            // GetPath parses the template now, so each save takes the current time fields.
            FileInfo file = await pictureSaver.SavePictureAsync(picture, picturePathService.GetPath());
            PictureSaved?.Invoke(this, new PictureSavedEventArgs { SavedFile = file, ChannelNumber = picturePathService.Id });
            return file;
        }
    }
}

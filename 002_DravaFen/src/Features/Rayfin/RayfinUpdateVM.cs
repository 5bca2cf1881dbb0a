using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Recording;
using DravaFen.ViewModels;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using System.IO;

namespace DravaFen.Features.Rayfin
{
    public class RayfinUpdateVM : ObservableObject
    {
        private readonly RayfinDetectionService detectionService;

        private readonly IDialogService dialog;

        private readonly RayfinRomService romService;

        /// <summary>
        /// True while a camera update runs, so the view can block actions that would clash with it.
        /// </summary>
        private bool isCameraUpdating;

        /// <summary>
        /// These commands take the camera they act on as their parameter, so one view model serves
        /// every detected camera.
        /// </summary>
        private RelayCommand<RayfinCameraControlVM> restartCameraCmd;

        private RelayCommand<RayfinCameraControlVM> updateCmd;

        public RelayCommand<RayfinCameraControlVM> UpdateCmd { get; }

        public RelayCommand<RayfinCameraControlVM> RestartCameraCmd { get; }

        public bool IsCameraUpdating => isCameraUpdating;

        public RayfinUpdateVM(RayfinDetectionService detectionService, RayfinRomService romService, IDialogService dialog)
        {
            this.detectionService = detectionService;
            this.romService = romService;
            this.dialog = dialog;
            UpdateCmd = new RelayCommand<RayfinCameraControlVM>(async camera => await UpdateAsync(camera), camera => camera != null && !isCameraUpdating && this.romService.RomFile != null);
            RestartCameraCmd = new RelayCommand<RayfinCameraControlVM>(camera => CameraLink(camera).RestartCamera(), camera => camera != null && !isCameraUpdating);
        }

        /// <summary>
        /// Camera ROMs come from the cloud store into the Rom folder beside the settings, and the newest there is
        /// the one a camera is updated with; this looks for a newer one in the store.
        /// </summary>
        public void SetupUpdateStrategyAndInitialPath(SoldeNia.WPF.Infrastructure.Settings.JSONFileCRUD jsonCrud)
        {
            _ = romService.FindLatestRomAsync(new DirectoryInfo(Path.Combine(jsonCrud.Folder, "Rom")));
        }

        /// <summary>
        /// Hands the camera the newest ROM and restarts it to install it. Detection pauses meanwhile, so the
        /// camera stays listed while it restarts.
        /// </summary>
        private async Task UpdateAsync(RayfinCameraControlVM camera)
        {
            SetUpdating(camera, true);
            detectionService.Pause();
            try
            {
                RestHelper link = CameraLink(camera);
                if (await link.PushRomAsync(romService.CurrentVersion, await File.ReadAllBytesAsync(romService.RomFile.FullName)))
                {
                    await Task.Run(link.RestartCamera);
                    camera.SetIsUpdateAvailable(false);
                }
                else if (dialog != null)
                {
                    ShowError($"{camera.Camera.CameraName} didn't take the ROM.");
                }
            }
            finally
            {
                detectionService.Resume();
                SetUpdating(camera, false);
            }
        }

        private void SetUpdating(RayfinCameraControlVM camera, bool isUpdating)
        {
            camera.IsUpdating = isUpdating;
            Set(ref isCameraUpdating, isUpdating, nameof(IsCameraUpdating));
        }

        /// <summary>
        /// Apart from the update, so that only a message shown needs WPF.
        /// </summary>
        private void ShowError(string message)
        {
            dialog.ShowDialog(message, "Rayfin update", System.Windows.MessageBoxButton.OK);
        }

        private static RestHelper CameraLink(RayfinCameraControlVM camera) => new(new RayfinIPService { IPAddress = camera.Camera.IPAddress });
    }
}

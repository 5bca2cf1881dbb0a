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

namespace DravaFen.Features.Rayfin
{
    public class RayfinUpdateVM : ObservableObject
    {
        public void SetupUpdateStrategyAndInitialPath(SoldeNia.WPF.Infrastructure.Settings.JSONFileCRUD jsonCrud) => throw new NotImplementedException("gap: issue 19");

        private readonly RayfinDetectionService detectionService;

        private readonly IDialogService dialog;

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
    }
}

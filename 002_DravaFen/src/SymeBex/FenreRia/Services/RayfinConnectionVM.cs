using System.Text.Json;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

using GalaSoft.MvvmLight.CommandWpf;

using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;

using DravaFen.Features.Rayfin;


namespace SymeBex.FenreRia.Services;

public class RayfinConnectionVM
{
    private readonly IDialogService dialog;
    private readonly RayfinRTSPInputVM inputVm;
    private readonly RayfinRentalAssets rayfinRentalAssets;

    private RelayCommand<ViewModels.RayfinCameraControlVM> connectCmd;

    /// <summary>
    /// Get-only property with its own storage, separate from the connectCmd field. Its parameter is
    /// the camera to act on.
    /// </summary>
    public RelayCommand<ViewModels.RayfinCameraControlVM> ConnectCmd { get; }
}

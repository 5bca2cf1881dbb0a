/*
 * Connects the input to a camera's RTSP stream when ConnectCmd runs. The command starts
 * ConnectAsync, which asks the camera for its address and either passes it to the RTSP input or
 * shows a dialog when there is none.
 */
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

    public RelayCommand<ViewModels.RayfinCameraControlVM> ConnectCmd { get; }

    public RayfinConnectionVM(IDialogService dialog, RayfinRTSPInputVM inputVm, RayfinRentalAssets rayfinRentalAssets)
    {
        this.dialog = dialog;
        this.inputVm = inputVm;
        this.rayfinRentalAssets = rayfinRentalAssets;
        // The task is discarded, so the command returns at once and nothing waits for the
        // connection to finish.
        ConnectCmd = new RelayCommand<ViewModels.RayfinCameraControlVM>(camera => _ = ConnectAsync(camera));
    }

    /// <summary>
    /// Makes the camera's RTSP video the input.
    /// </summary>
    private async Task ConnectAsync(ViewModels.RayfinCameraControlVM camera)
    {
        Uri address = await camera.GetRTSPAddress();
        // A null address leaves the input as it was and only shows the message.
        if (address == null)
        {
            ShowNoAddress(camera);
            return;
        }

        await inputVm.ConnectCameraAsync(address.ToString());
    }

    private void ShowNoAddress(ViewModels.RayfinCameraControlVM camera)
    {
        dialog.ShowDialog($"{camera.Camera.CameraName} gave no RTSP address.", "Rayfin", System.Windows.MessageBoxButton.OK);
    }
}

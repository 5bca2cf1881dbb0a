/*
 * Connects the shared IP camera input, either to the address it last used or to one asked of an
 * IRTSPCamera. The camera's lookup is awaited, and a failure or a null address becomes an error
 * dialog. A found address goes to MPLinkInputVM.ConnectAsync, which reports its own connect
 * failures.
 */
using SymeBex.FenreRia.Services;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.Core.Desktop.IOC;
using System.Windows;

namespace DravaFen.Features.EthernetInput;

public class RTSPConnectionService
{
    private readonly IDialogService dialog;
    private readonly MPLinkInputVM inputVm;
    private RelayCommand<IRTSPCamera> connectCmd;

    /// <summary>
    /// Takes the shared input and the dialogs from the container.
    /// </summary>
    public RTSPConnectionService()
        : this(SimpleIoc.Default.GetService<MPLinkInputVM>(), SimpleIoc.Default.GetService<IDialogService>())
    {
    }

    public RTSPConnectionService(MPLinkInputVM inputVm, IDialogService dialog)
    {
        this.inputVm = inputVm;
        this.dialog = dialog;
    }

    public RelayCommand<IRTSPCamera> ConnectCmd => connectCmd ??= new RelayCommand<IRTSPCamera>(camera => _ = ConnectAsync(camera));

    /// <summary>
    /// Connects the input again to the address it played last, as the program starts.
    /// </summary>
    public Task SetupRTSPConnectionAsync()
    {
        // With a null or empty address there is nothing to reconnect, so a completed task is
        // returned.
        return string.IsNullOrEmpty(inputVm?.RTSPAddress) ? Task.CompletedTask : inputVm.ConnectAsync(inputVm.RTSPAddress);
    }

    private async Task ConnectAsync(IRTSPCamera camera)
    {
        Uri address;
        try
        {
            // A null address is turned into an exception, so it shows "The camera gave no RTSP
            // address: none was found."
            address = await camera.GetRTSPAddress() ?? throw new InvalidOperationException("none was found.");
        }
        catch (Exception e)
        {
            ShowError(e.Message);
            return;
        }
        await inputVm.ConnectAsync(address.ToString());
    }

    private void ShowError(string message) => dialog?.ShowDialog($"The camera gave no RTSP address: {message}", "IP Camera", MessageBoxButton.OK);
}

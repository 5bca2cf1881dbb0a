using SymeBex.FenreRia.Services;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;

namespace DravaFen.Features.EthernetInput;

public class RTSPConnectionService
{
    /// <summary>
    /// Connecting applies the chosen RTSP camera to the shared MPLinkInputVM.
    /// </summary>
    private readonly IDialogService dialog;
    private readonly MPLinkInputVM inputVm;
    private RelayCommand<IRTSPCamera> connectCmd;

    /// <summary>
    /// Get-only auto-property, independent of the connectCmd field.
    /// </summary>
    public RelayCommand<IRTSPCamera> ConnectCmd { get; }
}

/*
 * Repeats every white balance adjustment across several cameras. When a command here runs, it
 * finds the cameras connected at that moment and runs the matching command on each one's
 * WhiteBalance view model.
 */
using System.Collections.Generic;
using DravaFen.Features.Stills;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Rayfin;

public class MultiWhiteBalanceVM
{
    private readonly IEnumerable<RayfinService> rayfins;
    private RelayCommand bDownCmd;

    private RelayCommand bUpCmd;

    private RelayCommand gDownCmd;

    private RelayCommand gUpCmd;

    private bool isActive;

    private RelayCommand rDownCmd;
    private RelayCommand rUpCmd;
    private RelayCommand toggleWhiteBalanceCmd;

    public MultiWhiteBalanceVM(IEnumerable<RayfinService> rayfins)
    {
        this.rayfins = rayfins;
        BDownCmd = All(w => w.BDownCmd);
        BUpCmd = All(w => w.BUpCmd);
        GDownCmd = All(w => w.GDownCmd);
        GUpCmd = All(w => w.GUpCmd);
        RDownCmd = All(w => w.RDownCmd);
        RUpCmd = All(w => w.RUpCmd);
        ToggleWhiteBalanceCmd = All(w => w.ToggleWhiteBalanceCmd);
    }

    /// <summary>
    /// Set once the saved settings have loaded at start.
    /// </summary>
    public bool CacheAdjustmentSettings { get; set; }

    public RelayCommand BDownCmd { get; }

    public RelayCommand RDownCmd { get; }

    public RelayCommand RUpCmd { get; }

    public RelayCommand GDownCmd { get; }

    public RelayCommand GUpCmd { get; }

    public RelayCommand BUpCmd { get; }

    public RelayCommand ToggleWhiteBalanceCmd { get; }

    /// <summary>
    /// The command that runs the white balance command picked on each connected camera.
    /// </summary>
    private RelayCommand All(Func<WhiteBalanceVM, RelayCommand> pick)
    {
        // keepTargetAlive makes the MvvmLight command hold its lambda strongly, so the command
        // keeps working even when nothing else references the lambda's target.
        return new RelayCommand(() =>
        {
            // Connection is checked on each run, not when the command is built, and with no
            // connected camera the command does nothing. Each picked command is run directly with
            // a null parameter.
            foreach (RayfinService rayfin in rayfins.Where(r => r.RestHelper.IsConnected))
            {
                pick(rayfin.WhiteBalance).Execute(null);
            }
        }, keepTargetAlive: true);
    }
}

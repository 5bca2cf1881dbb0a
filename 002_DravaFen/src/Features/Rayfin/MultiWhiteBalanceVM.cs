using System.Collections.Generic;
using DravaFen.Features.Stills;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Applies white balance steps to every camera in rayfins together.
/// </summary>
public class MultiWhiteBalanceVM
{
    public bool CacheAdjustmentSettings { get; set; }

    /// <summary>
    /// With an empty sequence, the commands have no camera to act on.
    /// </summary>
    private readonly IEnumerable<RayfinService> rayfins;
    private RelayCommand bDownCmd;

    private RelayCommand bUpCmd;

    private RelayCommand gDownCmd;

    private RelayCommand gUpCmd;

    private bool isActive;

    private RelayCommand rDownCmd;
    private RelayCommand rUpCmd;
    private RelayCommand toggleWhiteBalanceCmd;

    /// <summary>
    /// There is one up and one down command per colour channel (R, G, B).
    /// </summary>
    public RelayCommand BDownCmd { get; }

    public RelayCommand RDownCmd { get; }

    public RelayCommand RUpCmd { get; }

    public RelayCommand GDownCmd { get; }

    public RelayCommand GUpCmd { get; }

    public RelayCommand BUpCmd { get; }

    public RelayCommand ToggleWhiteBalanceCmd { get; }
}

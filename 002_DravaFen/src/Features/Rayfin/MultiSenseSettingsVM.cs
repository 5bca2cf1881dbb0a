/*
 * Drives the STR MultiSense laser and mounting through RestHelper and mirrors their state for
 * binding. Commands send their requests straight away. The laser flag is also set locally when
 * toggled, and Update later overwrites both flags with what the polled RayfinState holds.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Extensions;
using DravaFen.Services;
using System.Web;

namespace DravaFen.Features.Rayfin;

public class MultiSenseSettingsVM : ObservableObject
{
    private readonly IDispatcher dispatcher;
    private readonly RestHelper restHelper;
    private bool isInverted;
    private bool laserIsOn;
    private GalaSoft.MvvmLight.Command.RelayCommand<string> mantaRayInvertCmd;
    private GalaSoft.MvvmLight.Command.RelayCommand<bool> toggleLaserCmd;
    private GalaSoft.MvvmLight.Command.RelayCommand zeroCmd;

    /// <summary>
    /// The STR MultiSense is the laser on an aux port: its laser and mounting are the camera's.
    /// </summary>
    public MultiSenseSettingsVM(RestHelper restHelper, IDispatcher dispatcher)
    {
        this.restHelper = restHelper;
        this.dispatcher = dispatcher;
        // Only the parameter "V" sends isVertical true; any other string, null included, sends
        // false.
        MantaRayInvertCmd = new RelayCommand<string>(mode => this.restHelper.SendMantaray(isVertical: mode == "V"));
        ToggleLaserCmd = new RelayCommand<bool>(on =>
        {
            this.restHelper.SetLaser(on);
            // The flag follows the request at once, before the camera confirms it; the next Update
            // brings it back to the reported value.
            Set(nameof(LaserIsOn), ref laserIsOn, on);
        });
        ZeroCmd = new RelayCommand(() => this.restHelper.ZeroMultiSense());
    }

    /// <summary>
    /// Every public member here carries JsonIgnore, so System.Text.Json writes none of the members
    /// this class declares.
    /// </summary>
    [JsonIgnore] public bool LaserIsOn => laserIsOn;

    [JsonIgnore] public bool IsInverted => isInverted;

    [JsonIgnore] public RelayCommand<string> MantaRayInvertCmd { get; }

    [JsonIgnore] public RelayCommand<bool> ToggleLaserCmd { get; }

    [JsonIgnore] public RelayCommand ZeroCmd { get; }

    /// <summary>
    /// Shows the laser and its mounting as the camera reports them in a polled state.
    /// </summary>
    public void Update(RayfinState state)
    {
        state.Read<bool>(nameof(LaserIsOn), value => Set(nameof(LaserIsOn), ref laserIsOn, value));
        // The key MantarayIsVertical feeds IsInverted, while the laser key is read by the
        // property's own name, so renaming LaserIsOn changes the key that is read.
        state.Read<bool>("MantarayIsVertical", value => Set(nameof(IsInverted), ref isInverted, value));
    }
}

using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Stills;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DravaFen.Services;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using System.Text.Json.Serialization;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Rayfin;

[Obfuscation(Exclude = true)]
public class PanAndTiltVM : ObservableObject, ISetting, IId
{
    private readonly RestHelper restHelper;
    private bool disableEndstops;

    private RelayCommand disableEndstopsCmd;

    /// <summary>
    /// Force is a 2-D point, holding separate X and Y drive values.
    /// </summary>
    private Point force;

    private RelayCommand enableEndstopsCmd;
    private bool invertTilt;

    private RelayCommand moveCmd;

    private int pan;
    /// <summary>
    /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
    /// </summary>
    private Timer pollTimer;

    private string rotationSelected;

    private RelayCommand stopAllCmd;
    private int tilt;

    [JsonIgnore] public RelayCommand StopAllCmd { get; }

    [PrimaryKey] public int Id { get; set; }

    [JsonIgnore] public RelayCommand MoveCmd { get; }

    [JsonIgnore] public RelayCommand DisableEndstopsCmd { get; }

    /// <summary>
    /// SelectedRotation, DisableEndstops and InvertTilt have no JsonIgnore, so they are the values
    /// that persist.
    /// </summary>
    public string SelectedRotation => rotationSelected;

    /// <summary>
    /// Pan and Tilt are live positions, kept out of saved settings.
    /// </summary>
    [JsonIgnore] public int Tilt => tilt;

    public bool DisableEndstops => disableEndstops;

    public bool InvertTilt => invertTilt;

    /// <summary>
    /// Starts empty; the choices shown to the user are whatever gets added to this list.
    /// </summary>
    [JsonIgnore] public List<string> RotationDegrees { get; } = [];

    [JsonIgnore] public RelayCommand EnableEndstopsCmd { get; }

    [JsonIgnore] public int Pan => pan;

    [JsonIgnore] public Point Force => force;
}

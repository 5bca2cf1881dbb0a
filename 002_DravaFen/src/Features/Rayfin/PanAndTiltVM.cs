/*
 * Controls a pan and tilt unit through RestHelper and keeps its reported position readable for
 * binding. Commands send moves, stops and endstop changes straight away. A one-shot
 * System.Timers.Timer starts polling the position as soon as the object is built. Members without
 * JsonIgnore, such as Id, InvertTilt and DisableEndstops, are written as settings; the commands,
 * Force and the position are not.
 */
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

    private Point force;

    private RelayCommand enableEndstopsCmd;
    private bool invertTilt;

    private RelayCommand moveCmd;

    private int pan;
    private Timer pollTimer;

    private string rotationSelected;

    private RelayCommand stopAllCmd;
    private int tilt;

    private const int PollInterval = 500;

    public PanAndTiltVM(RestHelper restHelper)
    {
        this.restHelper = restHelper;
        // With InvertTilt set, a Force of (0.4, 0.2) sends pan 0.4 and tilt -0.2; pan is never
        // inverted.
        MoveCmd = new RelayCommand(() => this.restHelper.MovePanTilt(force.X, invertTilt ? -force.Y : force.Y));
        StopAllCmd = new RelayCommand(() => this.restHelper.StopPanTilt());
        EnableEndstopsCmd = new RelayCommand(() => SetEndstops(false));
        DisableEndstopsCmd = new RelayCommand(() => SetEndstops(true));
        // AutoReset false plus the restart in the handler's finally means only one request at a
        // time, even when the read returns null or throws. A slow reply delays the next poll,
        // which follows 500 ms after the previous one ends.
        pollTimer = new Timer(PollInterval) { AutoReset = false };
        pollTimer.Elapsed += PollTimer_Elapsed;
        pollTimer.Start();
    }

    [JsonIgnore] public RelayCommand StopAllCmd { get; }

    [PrimaryKey] public int Id { get; set; }

    [JsonIgnore] public RelayCommand MoveCmd { get; }

    [JsonIgnore] public RelayCommand DisableEndstopsCmd { get; }

    public string SelectedRotation => rotationSelected;

    [JsonIgnore] public int Tilt => tilt;

    /// <summary>
    /// Setting this directly only records the value and notifies; the unit is told only through
    /// SetEndstops.
    /// </summary>
    public bool DisableEndstops
    {
        get => disableEndstops;
        set => Set(ref disableEndstops, value);
    }

    public bool InvertTilt
    {
        get => invertTilt;
        set => Set(ref invertTilt, value);
    }

    [JsonIgnore] public List<string> RotationDegrees { get; } = [];

    [JsonIgnore] public RelayCommand EnableEndstopsCmd { get; }

    [JsonIgnore] public int Pan => pan;

    /// <summary>
    /// The pan (X) and tilt (Y) speeds that MoveCmd drives the unit at.
    /// </summary>
    [JsonIgnore] public Point Force
    {
        get => force;
        set => Set(ref force, value);
    }

    /// <summary>
    /// Shows the position the unit reports, while it reports one.
    /// </summary>
    private async void PollTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        try
        {
            string position = await restHelper.GetPanTiltPositionAsync();
            if (position != null)
            {
                // The reply must be a JSON object with integer Pan and Tilt, for example
                // {"Pan":120,"Tilt":-15}. Keys are matched by the property names, so renaming Pan
                // or Tilt changes what is read. A null reply leaves both values as they were.
                using var json = System.Text.Json.JsonDocument.Parse(position);
                Set(nameof(Pan), ref pan, json.RootElement.GetProperty(nameof(Pan)).GetInt32());
                Set(nameof(Tilt), ref tilt, json.RootElement.GetProperty(nameof(Tilt)).GetInt32());
            }
        }
        finally
        {
            pollTimer.Start();
        }
    }

    /// <summary>
    /// The unit takes an enabled flag, hence the negation: SetEndstops(true) disables the endstops.
    /// </summary>
    private void SetEndstops(bool disable)
    {
        restHelper.SetPanTiltEndstops(!disable);
        DisableEndstops = disable;
    }
}

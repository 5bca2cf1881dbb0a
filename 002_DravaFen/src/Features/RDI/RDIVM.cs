/*
 * Connects the view's RDI controls to RDIService and to the camera's own RDI. Commands start or
 * stop the local loop, start or stop camera-side RDI, and step the interval in half seconds,
 * saving each step at once. Service events are re-raised with the path service's Id attached, and
 * capture errors are shown in a dialog. While camera-side RDI runs, a one-second timer asks the
 * camera whether it is still taking stills; when it is not, the run ends here and can be started
 * again.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.RDI;

[Obfuscation(Exclude = true)]
public partial class RDIVM : ObservableObject, ISetting, IId, IRDI
{
  private readonly IDialogService dialogService;
  private readonly InputMonitorService inputMonitor;
  private readonly PathService picturePathService;
  private readonly PreviewVM preview;
  private readonly RayfinPathService rayfinPicturePathService;
  private readonly RestHelper restHelper;
  private readonly RDIService service;
  double actualRDIRate;
  /// <summary>
  /// Consecutive failed state queries; reset on any answer and whenever internal RDI starts.
  /// </summary>
  int failedPings;
  bool isRDI;
  bool isRDIing;
  /// <summary>
  /// Polls the camera every second, running only between a start the camera accepted and a stop.
  /// </summary>
  Timer rayfinRDIStateTimer;
  /// <summary>
  /// Seconds between stills, not stills per second; starts at one.
  /// </summary>
  double rdiRate = 1;
  RelayCommand rdiRateDownCmd;
  RelayCommand rdiRateUpCmd;
  bool restartOnFailure = false;
  RelayCommand startInternalRDICmd;
  RelayCommand startRDICmd;
  RelayCommand stopInternalRDICmd;
  RelayCommand stopRDICmd;
  CancellationToken token;
  CancellationTokenSource tokenSource;

  /// <summary>
  /// Capture failed event.
  /// </summary>
  public event EventHandler? CaptureFailed;

  public event EventHandler<bool>? IsRDIChanged;

  public event EventHandler<bool>? IsRDIingChanged;

  /// <summary>
  /// Picture taken event.
  /// </summary>
  public event EventHandler<Tuple<int, string>>? FramegrabRDITaken;

  /// <summary>
  /// Picture taken event.
  /// </summary>
  public event EventHandler<Tuple<int, string>>? RDITaken;

  #region Properties

  /// <summary>
  /// Command to stop the RDI.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand StopRDICmd => this.stopRDICmd ?? (this.stopRDICmd = new RelayCommand(() =>
                                    {
                                      this.StopRDI();
                                    }));

  /// <summary>
  /// Tracks only the local loop started through StartRDI, not camera-side RDI.
  /// </summary>
  public bool IsStarted { get; private set; }

  [System.Text.Json.Serialization.JsonIgnore]
  public bool IsInternalRDIing { get; private set; }

  /// <summary>
  /// Whether this instance is running in RDI.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public bool IsRDIing => this.isRDIing;

  /// <summary>
  /// Command to start hardware RDI.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand StartInternalRDICmd => this.startInternalRDICmd ?? (this.startInternalRDICmd = new RelayCommand(() =>
                                             {
                                               // The local loop is stopped first so stills are not
                                               // taken both locally and by the camera.
                                               this.StopRDI();
                                               this.StartInternalRDI();
                                             }, () => this.IsInternalRDIing is false));

  /// <summary>
  /// Gets whether the recording restarts after a failure.
  /// </summary>
  public bool RestartOnFailure
  {
    get => this.restartOnFailure;
    set => this.Set(ref this.restartOnFailure, value);
  }

  /// <summary>
  /// Command to start the RDI.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand StartRDICmd => this.startRDICmd ?? (this.startRDICmd = new RelayCommand(() =>
                                     {
                                       this.StartRDI();
                                     }));

  private void Service_ActualRDIRateChanged(object sender, double e)
  {
    this.ActualRDIRate = e;
  }


  /// <summary>
  /// Command to stop hardware RDI.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand StopInternalRDICmd => this.stopInternalRDICmd ?? (this.stopInternalRDICmd = new RelayCommand(() =>
                                            {
                                              this.StopInternalRDI();
                                            }));

  /// <summary>
  /// Gets the actual recording rate.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public double ActualRDIRate
  {
    get => this.actualRDIRate;
    private set => this.Set(ref this.actualRDIRate, value);
  }

  /// <summary>
  /// Command to lower the RDI rate.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand RDIRateDownCmd => this.rdiRateDownCmd ?? (this.rdiRateDownCmd = new RelayCommand(() =>
                                        {
                                          // Down lowers the frequency by lengthening the interval
                                          // 0.5 s; rounding to one decimal keeps repeated steps
                                          // from collecting floating-point error. Example: 9.5
                                          // becomes 10, after which the command is disabled.
                                          if (this.RDIRate < RDIService.RDIRateMax)
                                          {
                                            this.RDIRate = Math.Round(this.RDIRate + 0.5, 1);
                                            this.Save();
                                          }
                                        }, () => this.RDIRate < RDIService.RDIRateMax));

  /// <summary>
  /// Command to raise the RDI rate.
  /// </summary>
  [System.Text.Json.Serialization.JsonIgnore]
  public RelayCommand RDIRateUpCmd => this.rdiRateUpCmd ?? (this.rdiRateUpCmd = new RelayCommand(() =>
                                      {
                                        // Up shortens the interval by 0.5 s toward the service's
                                        // 0.5 s minimum: 1 becomes 0.5, and the command is then
                                        // disabled.
                                        if (this.RDIRate > RDIService.RDIRateMin)
                                        {
                                          this.RDIRate = Math.Round(this.RDIRate - 0.5, 1);
                                          this.Save();
                                        }
                                      }, () => this.RDIRate > RDIService.RDIRateMin));

  /// <summary>
  /// Gets the RDI rate.
  /// </summary>
  public double RDIRate
  {
    get => this.rdiRate;
    set => this.Set(ref this.rdiRate, value);
  }

  /// <summary>
  /// Gets whether this instance is recording in RDI mode.
  /// </summary>
  public bool IsRDI => this.isRDI;


  /// <summary>
  /// Setting identifier.
  /// </summary>
  [SoldeNia.WPF.Infrastructure.Settings.PrimaryKey]
  public int Id { get; set; }


  #endregion

  /// <summary>
  /// Used when deserializing saved settings; no service, path service, REST helper or dialog
  /// service is set on an instance made this way.
  /// </summary>
  [System.Text.Json.Serialization.JsonConstructor]
  public RDIVM()
  {
  }

  public RDIVM(RDIService service, PathService picturePathService, RestHelper restHelper, IDialogService dialogService)
  {
    this.service = service;
    this.picturePathService = picturePathService;
    this.restHelper = restHelper;
    this.dialogService = dialogService;
    service.ActualRDIRateChanged += Service_ActualRDIRateChanged;
    service.IsRDIingChanged += (s, e) =>
    {
      // Set stores the service's flag and raises PropertyChanged for IsRDIing before the event
      // goes on to this class's listeners.
      this.Set(ref this.isRDIing, e, nameof(this.IsRDIing));
      IsRDIingChanged?.Invoke(this, e);
    };
    // Each path is paired with picturePathService.Id; the path is null when the camera returned no
    // picture.
    service.RDITaken += (s, path) => RDITaken?.Invoke(this, Tuple.Create(picturePathService.Id, path));
    service.FramegrabRDITaken += (s, path) => FramegrabRDITaken?.Invoke(this, Tuple.Create(picturePathService.Id, path));
    service.CaptureFailed += (s, e) =>
    {
      CaptureFailed?.Invoke(this, EventArgs.Empty);
      // Listeners hear of the failure first; then the message is shown in the RDI dialog.
      this.ShowError(e);
    };
    rayfinRDIStateTimer = new Timer(1000);
    // The handler runs on a timer thread; CheckInternalRDIAsync catches failed REST queries
    // itself.
    rayfinRDIStateTimer.Elapsed += async (s, e) => await CheckInternalRDIAsync();
  }

  private void StartRDI()
  {
    // The service clamps the interval to 0.5 to 10 s, so an RDIRate set outside that range runs at
    // the nearest limit.
    this.service.Start(this.RDIRate);
    this.IsStarted = true;
  }

  private void StopRDI()
  {
    this.service.Stop();
    this.IsStarted = false;
  }

  /// <summary>
  /// Stops the timed stills, as the program does at close before it cancels their token.
  /// </summary>
  public void StopScheduler() => StopRDI();

  [System.Text.Json.Serialization.JsonIgnore]
  public CancellationTokenSource CancellationTokenSource => this.tokenSource ??= new CancellationTokenSource();

  private async void StartInternalRDI()
  {
    try
    {
      // Polling starts only after the camera accepted the start; if it refused, the error is shown
      // and no checks run, so RestartOnFailure does not retry a failed start.
      await this.service.StartInternalAsync(this.RDIRate);
      this.failedPings = 0;
      this.IsInternalRDIing = true;
      this.rayfinRDIStateTimer.Start();
    }
    catch (Exception e)
    {
      this.ShowError(e.Message);
    }
  }

  private async void StopInternalRDI()
  {
    // Polling stops before the REST call so a check cannot see the camera stopped and, with
    // RestartOnFailure set, start it again.
    this.rayfinRDIStateTimer.Stop();
    this.IsInternalRDIing = false;
    try
    {
      await this.service.StopInternalAsync();
    }
    catch (Exception e)
    {
      this.ShowError(e.Message);
    }
  }

  /// <summary>
  /// Asks the camera whether it is still taking stills; after three unanswered asks, or when it has
  /// stopped, internal RDI is over, and starts again if RestartOnFailure is set.
  /// </summary>
  private async Task CheckInternalRDIAsync()
  {
    bool isRDIing;
    try
    {
      isRDIing = await this.restHelper.GetIsRDIingAsync();
      this.failedPings = 0;
    }
    catch (Exception)
    {
      // Up to two missed answers in a row count as still running: the counter goes to 1 and 2
      // (true), and the third miss makes it 3 and ends the run.
      isRDIing = ++this.failedPings < 3;
    }
    if (!isRDIing)
    {
      this.rayfinRDIStateTimer.Stop();
      this.IsInternalRDIing = false;
      if (this.RestartOnFailure)
      {
        // StartInternalRDI resets failedPings and restarts the timer if the camera accepts.
        this.StartInternalRDI();
      }
    }
  }

  private void ShowError(string message)
  {
    // The null-conditional keeps instances made by the JSON constructor from throwing when no
    // dialog service is set.
    this.dialogService?.ShowDialog(message, "RDI", MessageBoxButton.OK);
  }

  /// <summary>
  /// Saves the settings now rather than at the next timed save.
  /// </summary>
  private void Save()
  {
    // If no TimedSettingsService is registered, nothing is saved.
    SoldeNia.Core.Desktop.IOC.SimpleIoc.Default.GetService<DravaFen.Services.TimedSettingsService>()?.Save();
  }
}

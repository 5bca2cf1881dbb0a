/*
 * Takes stills at a fixed interval, either with a local loop or by asking the camera over REST to
 * take them itself. Start runs a background loop that captures, saves and reports each still,
 * records when it finished in a queue, then waits out the rest of the interval. Meanwhile two
 * timers run: one turns the queued times into a measured interval each second, and the other,
 * every ten seconds, folds the gap between measured and requested interval into a correction that
 * shortens or lengthens the wait. Start and StartInternalAsync both call Stop first, so a new run
 * cancels any previous loop.
 */
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;
using DravaFen.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.RDI;

public class RDIService
{
  /// <summary>
  /// Created with a one-second interval; Start and Stop start and stop it alongside the drift
  /// timer.
  /// </summary>
  public Timer RDIInternalActualRateTimer;
  /// <summary>
  /// Both the age limit for queued still times and, times 1000 ms, the period of the drift timer.
  /// </summary>
  private const int QueueMaxSeconds = 10;
  private const double RawRDIRateMin = 1.5;
  internal const double RDIRateMax = 10d;
  internal const double RDIRateMin = 0.5;
  private static readonly TimeSpan DefaultDriftCompensation;
  private readonly IAsyncPictureTaker compositeTaker;
  private readonly PathService picturePathService;
  private readonly Stills.PictureSavingService pictureSaver;
  private readonly Timer rdiDriftCompensationTimer;
  /// <summary>
  /// Completion times of recent stills, shared between the capture loop and the rate timer, which
  /// run on different threads, so every access takes its lock.
  /// </summary>
  private readonly Queue<DateTime> rdiTimes;
  private readonly Rayfin.RestHelper restHelper;
  double actualRDIRate;
  bool isRDIing;
  int pictureCount;
  /// <summary>
  /// Subtracted from each wait; it grows when stills come slower than requested and shrinks,
  /// possibly below zero and so lengthening the wait, when they come faster.
  /// </summary>
  TimeSpan rdiDriftCompensation = DefaultDriftCompensation;
  int sanityCount;

  /// <summary>
  /// Source for the running loop; null when no local run is active.
  /// </summary>
  CancellationTokenSource? tokenSource;

  public event EventHandler<string>? FramegrabRDITaken;

  public event EventHandler<string>? RDITaken;

  public event EventHandler<string>? CaptureFailed;

  #region Properties

  public bool IsRDIing => isRDIing;

  public event EventHandler<bool>? IsRDIingChanged;

  public double ActualRDIRate => actualRDIRate;

  public event EventHandler<double>? ActualRDIRateChanged;

  public double RDIRate { get; private set; }

  public bool IsInternalRDI { get; private set; }

  #endregion

  public RDIService(IAsyncPictureTaker compositeTaker, Stills.PictureSavingService pictureSaver, PathService picturePathService, Rayfin.RestHelper restHelper)
  {
    this.compositeTaker = compositeTaker;
    this.pictureSaver = pictureSaver;
    this.picturePathService = picturePathService;
    this.restHelper = restHelper;
    rdiTimes = new Queue<DateTime>();
    RDIInternalActualRateTimer = new Timer(1000);
    RDIInternalActualRateTimer.Elapsed += (s, e) => UpdateActualRDIRate();
    rdiDriftCompensationTimer = new Timer(QueueMaxSeconds * 1000);
    rdiDriftCompensationTimer.Elapsed += (s, e) => CompensateDrift();
  }

  /// <summary>
  /// Takes a still every rdiRate seconds (kept within 0.5 to 10) until Stop.
  /// </summary>
  public void Start(double rdiRate)
  {
    Stop();
    // Example: 0.2 becomes 0.5 and 30 becomes 10 seconds between stills.
    RDIRate = Math.Clamp(rdiRate, RDIRateMin, RDIRateMax);
    rdiDriftCompensation = DefaultDriftCompensation;
    lock (rdiTimes)
    {
      rdiTimes.Clear();
    }
    // The loop captures this local rather than reading the field, so it still checks its own run's
    // token after Stop sets the field to null.
    var source = tokenSource = new CancellationTokenSource();
    SetIsRDIing(true);
    RDIInternalActualRateTimer.Start();
    rdiDriftCompensationTimer.Start();
    _ = Task.Run(async () =>
    {
      while (!source.IsCancellationRequested)
      {
        DateTime started = DateTime.UtcNow;
        await TakeAsync();
        // Example: rate 2 s, correction 0.3 s and a capture that took 0.5 s give a 1.2 s wait; a
        // negative result means no wait at all.
        TimeSpan wait = TimeSpan.FromSeconds(RDIRate) - rdiDriftCompensation - (DateTime.UtcNow - started);
        try
        {
          // Cancelling ends the delay with OperationCanceledException, which is swallowed so the
          // loop re-checks its token and exits; a capture already in progress still completes
          // first.
          await Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, source.Token);
        }
        catch (OperationCanceledException)
        {
        }
      }
    });
  }

  public void Stop()
  {
    tokenSource?.Cancel();
    tokenSource = null;
    RDIInternalActualRateTimer.Stop();
    rdiDriftCompensationTimer.Stop();
    SetIsRDIing(false);
  }

  /// <summary>
  /// Has the camera take the stills itself, every rdiRate seconds.
  /// </summary>
  public async Task StartInternalAsync(double rdiRate)
  {
    Stop();
    RDIRate = Math.Clamp(rdiRate, RDIRateMin, RDIRateMax);
    // If the REST call throws, the exception reaches the caller and neither flag is set.
    await restHelper.StartRDIAsync(RDIRate);
    IsInternalRDI = true;
    SetIsRDIing(true);
  }

  public async Task StopInternalAsync()
  {
    // As with starting, a throwing REST call leaves both flags unchanged.
    await restHelper.StopRDIAsync();
    IsInternalRDI = false;
    SetIsRDIing(false);
  }

  private async Task TakeAsync()
  {
    try
    {
      byte[] picture = await compositeTaker.TakePictureAsync();
      string path = null;
      // A null picture is still counted and timed, and RDITaken is raised with a null path; only a
      // saved picture raises FramegrabRDITaken.
      if (picture is not null)
      {
        path = (await pictureSaver.SavePictureAsync(picture, picturePathService.GetPath())).FullName;
        FramegrabRDITaken?.Invoke(this, path);
      }
      pictureCount++;
      lock (rdiTimes)
      {
        rdiTimes.Enqueue(DateTime.UtcNow);
      }
      RDITaken?.Invoke(this, path);
    }
    catch (Exception e)
    {
      // A failed capture records no time, so it does not count toward the measured interval.
      CaptureFailed?.Invoke(this, e.Message);
    }
  }

  /// <summary>
  /// The mean time between the stills of the last ten seconds.
  /// </summary>
  private void UpdateActualRDIRate()
  {
    double rate = 0;
    lock (rdiTimes)
    {
      // Drops times older than ten seconds, then averages the gaps: stills at 0, 2, 4, 6 and 8 s
      // give 8 / 4 = 2 s. Fewer than two times leave the result at 0.
      while (rdiTimes.Count > 0 && DateTime.UtcNow - rdiTimes.Peek() > TimeSpan.FromSeconds(QueueMaxSeconds))
      {
        rdiTimes.Dequeue();
      }
      if (rdiTimes.Count > 1)
      {
        rate = (rdiTimes.Last() - rdiTimes.Peek()).TotalSeconds / (rdiTimes.Count - 1);
      }
    }
    // Raised only when the value differs, and on the timer's thread.
    if (rate != actualRDIRate)
    {
      actualRDIRate = rate;
      ActualRDIRateChanged?.Invoke(this, rate);
    }
  }

  /// <summary>
  /// Shortens the wait by as much as the stills came later than the set rate.
  /// </summary>
  private void CompensateDrift()
  {
    // Skipped while no interval has been measured. Example: requested 2 s and measured 2.3 s add
    // 0.3 s to the correction every ten seconds until the two match.
    if (actualRDIRate > 0)
    {
      rdiDriftCompensation += TimeSpan.FromSeconds(actualRDIRate - RDIRate);
    }
  }

  private void SetIsRDIing(bool value)
  {
    if (isRDIing != value)
    {
      isRDIing = value;
      IsRDIingChanged?.Invoke(this, value);
    }
  }
}

using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;
using DravaFen.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.RDI;

/// <summary>
/// Holds the state of timed still capture: target rate, measured rate, capture queue and drift
/// compensation.
/// </summary>
public class RDIService
{
  public Timer RDIInternalActualRateTimer;
  /// <summary>
  /// Bounds for the capture timing: the queue window is in seconds, and the rates are limits for
  /// the interval values.
  /// </summary>
  private const int QueueMaxSeconds = 10;
  private const double RawRDIRateMin = 1.5;
  private const double RDIRateMax = 10d;
  private const double RDIRateMin = 0.5;
  /// <summary>
  /// Never assigned, so it holds TimeSpan.Zero, and rdiDriftCompensation starts at zero.
  /// </summary>
  private static readonly TimeSpan DefaultDriftCompensation;
  private readonly IAsyncPictureTaker compositeTaker;
  private readonly PathService picturePathService;
  private readonly Stills.PictureSavingService pictureSaver;
  private readonly Timer rdiDriftCompensationTimer;
  /// <summary>
  /// Timestamps of recent captures, from which the actual rate is derived.
  /// </summary>
  private readonly Queue<DateTime> rdiTimes;
  private readonly Rayfin.RestHelper restHelper;
  double actualRDIRate;
  bool isRDIing;
  int pictureCount;
  TimeSpan rdiDriftCompensation = DefaultDriftCompensation;
  int sanityCount;

  /// <summary>
  /// Null until a run creates it; cancelling it ends the capture loop.
  /// </summary>
  CancellationTokenSource? tokenSource;

  public event EventHandler<string>? FramegrabRDITaken;

  public event EventHandler<string>? RDITaken;

  public event EventHandler<string>? CaptureFailed;

  #region Properties

  /// <summary>
  /// Changes to this value are announced through IsRDIingChanged, not property notifications.
  /// </summary>
  public bool IsRDIing => isRDIing;

  public event EventHandler<bool>? IsRDIingChanged;

  /// <summary>
  /// Changes to this value are announced through ActualRDIRateChanged.
  /// </summary>
  public double ActualRDIRate => actualRDIRate;

  public event EventHandler<double>? ActualRDIRateChanged;

  public double RDIRate { get; private set; }

  public bool IsInternalRDI { get; private set; }

  #endregion
}

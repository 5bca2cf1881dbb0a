/*
 * Retries a presentation input after it drops. A disconnect starts a five-second repeating timer
 * when play was requested and the user had not stopped the input. Each tick sets the input back to
 * the channel with the same index and, while play is still requested, reports IsReconnecting as
 * true. A connect, the stop command, or a tick after play is no longer requested stops and
 * disposes the timer and clears the user-stopped flag.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.ViewModels;
using System;
using System.Linq;
using System.Timers;

namespace DravaFen.Features.Reconnection;

public class InputReconnectionService : ObservableObject
{
  private readonly string filename;
  private readonly Clients.PresentationSourcesService presentationSourcesService;
  private RelayCommand stopCmd;

  public InputReconnectionService(Clients.PresentationSourcesService presentationSourcesService, System.Collections.ObjectModel.ObservableCollection<SoldeNia.Core.Features.Client.PresentationSources> presentationSources)
  {
    this.presentationSourcesService = presentationSourcesService;
    this.Input = new PresentationInputVM(presentationSourcesService, presentationSources);
    this.Input.Connected += this.Input_Connected;
    this.Input.Disconnected += this.Input_Disconnected;
    this.Input.UserStopped += this.Input_UserStopped;
    this.filename = "reonnection.png";
  }

  public bool IsReconnecting => this.isReconnecting;

  public PresentationInputVM Input { get; }

  public RelayCommand StopCmd => this.stopCmd ?? (this.stopCmd = new RelayCommand(() =>
  {
    this.StopReconnection();
  }));

  private System.Timers.Timer? inputTimer = null;

  bool isReconnecting = false;

  private void StartReconnection()
  {
    // No timer starts when play was not requested, a retry is already under way, or the user
    // stopped the input.
    if (this.Input != null && this.Input.IsPlayRequested && this.isReconnecting is false && this.userStopped is false)
    {
      if (this.inputTimer is null)
      {
        this.inputTimer = new System.Timers.Timer(5000);
        this.inputTimer.Elapsed += TimerTick;
        this.inputTimer.Enabled = true;
      }
      else
      {
        // Stopping and starting again makes the five-second interval count from now.
        this.inputTimer.Stop();
        this.inputTimer.Start();
      }
    }
  }

  private void StopReconnection()
  {
    this.isReconnecting = false;
    this.inputTimer?.Stop();
    this.inputTimer?.Dispose();
    this.inputTimer = null;
    this.userStopped = false;
  }

  /// <summary>
  /// Runs on a thread-pool thread every five seconds; First throws when the service has no channel
  /// with the dropped input's index.
  /// </summary>
  private void TimerTick(object sender, ElapsedEventArgs e)
  {
    // Plays the channel that dropped again.
    this.Input.Input = this.presentationSourcesService.Channels.First(c => c.Index == this.Input.Channel.Index);
    if (this.Input.IsPlayRequested)
    {
      if (this.isReconnecting == false)
      {
        this.isReconnecting = true;
        this.IsReconnectingChanged?.Invoke(this, true);
      }
    }
    else
    {
      if (this.isReconnecting == true)
      {
        this.isReconnecting = false;

        this.IsReconnectingChanged?.Invoke(this, false);
      }
    }

    // A tick that finds play no longer requested ends the retries.
    if (this.isReconnecting == false)
    {
      this.StopReconnection();
    }
  }

  bool userStopped = false;
  public event EventHandler<bool>? IsReconnectingChanged;
  private void Input_UserStopped(object? sender, EventArgs e)
  {
    // Blocks any new retry until StopReconnection clears the flag on the next connect or stop.
    this.userStopped = true;
  }

  private void Input_Disconnected(object? sender, EventArgs e)
  {
    this.StartReconnection();
  }

  private void Input_Connected(object? sender, EventArgs e)
  {
    this.StopReconnection();
  }
}

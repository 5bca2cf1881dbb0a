/*
 * Holds what one auxiliary port carries: the device type's name, its serial standard and its baud
 * rate, all as text, each setter raising a change notification through Set.
 */
using GalaSoft.MvvmLight;
using DravaFen.API.Interfaces;
using System.Net.Sockets;
using System.Text.Json;

namespace DravaFen.Features.Rayfin;

public class AuxDevice : ObservableObject
{
  private string baudRate;
  private string name;
  private string serialStandard;

  public AuxDevice()
  {

  }

  /// <summary>
  /// The device type's name, one of AuxDeviceTypes.
  /// </summary>
  public string Name
  {
    get => this.name;
    set => this.Set(ref this.name, value);
  }

  public string SerialStandard
  {
    get => this.serialStandard;
    set => this.Set(ref this.serialStandard, value);
  }

  public string BaudRate
  {
    get => this.baudRate;
    set => this.Set(ref this.baudRate, value);
  }
}

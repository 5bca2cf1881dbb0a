using GalaSoft.MvvmLight;
using DravaFen.API.Interfaces;
using System.Net.Sockets;
using System.Text.Json;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Serial settings of one auxiliary device; all values are kept as strings.
/// </summary>
public class AuxDevice : ObservableObject
{
  private string baudRate;
  private string name;
  private string serialStandard;

  public AuxDevice()
  {

  }

  /// <summary>
  /// Exposes the value with no change notification of its own.
  /// </summary>
  public string Name => this.name;

  public string SerialStandard => this.serialStandard;

  public string BaudRate => this.baudRate;
}

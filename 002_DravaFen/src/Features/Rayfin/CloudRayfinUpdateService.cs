/*
 * Declares private fields for three ROM directory paths, named for mk1, mk2 and zoom, and a
 * constructor that does nothing.
 */
using DravaFen.API.Interfaces;
using System.Diagnostics.Eventing.Reader;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Interop;

namespace DravaFen.Features.Rayfin;

public class CloudRayfinUpdateService
{
  private string mk1RomDirectory;

  private string mk2RomDirectory;

  private string zoomRomDirectory;

  public CloudRayfinUpdateService()
  {
  }
}

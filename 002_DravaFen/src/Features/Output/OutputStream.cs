using DravaFen.ViewModels;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Output;

/// <summary>
/// What an output sends: its protocol, the address it is sent from and the port it is taken at, and
/// its video settings.
/// </summary>
public class OutputStream
{
    public StreamFormats OutputProtocol { get; set; }

    public string OutputURI { get; set; }

    public int IncomingPort { get; set; }

    public VideoSettingsVM MPEGVideoSettings { get; } = new();
}

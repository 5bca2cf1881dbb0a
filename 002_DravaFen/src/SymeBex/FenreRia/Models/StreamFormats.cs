namespace SymeBex.FenreRia.Models;

/// <summary>
/// The protocols an output stream is sent with.
/// </summary>
public enum StreamFormats
{
    SRT,
    RTSP,
    UDP
}

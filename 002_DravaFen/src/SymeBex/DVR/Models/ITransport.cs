namespace SymeBex.DVR.Models;

/// <summary>
/// The link a stream is carried over; it tells when a receiver is connected and when it is lost.
/// </summary>
public interface ITransport
{
    event EventHandler Connected;

    event EventHandler Disconnected;
}

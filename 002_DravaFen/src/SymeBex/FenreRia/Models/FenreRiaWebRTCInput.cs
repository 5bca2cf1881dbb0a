namespace SymeBex.FenreRia.Models;

/// <summary>
/// A stream another DravaFen offers (a presentation), received through the network link; each
/// Disconnected is a dropout.
/// </summary>
public class FenreRiaWebRTCInput : MPLink
{
}

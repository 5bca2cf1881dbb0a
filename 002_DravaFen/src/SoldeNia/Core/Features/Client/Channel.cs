using SymeBex.FenreRia.Models;

namespace SoldeNia.Core.Features.Client;

/// <summary>
/// One stream of a presentation, at its address; the presentation sources service numbers the
/// channels it registers (Index).
/// </summary>
public class Channel : FenreRiaWebRTCInput
{
    public int Index { get; set; }

    public string Name { get; set; }

    public string Address { get; set; }
}

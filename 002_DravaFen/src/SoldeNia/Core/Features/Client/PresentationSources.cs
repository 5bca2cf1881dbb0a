using SoldeNia.Core.Models;
using SoldeNia.Standard.Models;

namespace SoldeNia.Core.Features.Client;

/// <summary>
/// A presentation that one server offers, with its channels.
/// </summary>
public class PresentationSources
{
    public ServerId Server { get; set; }

    public Presentation Presentation { get; set; }

    public List<Channel> Channels { get; set; } = new();

    public override string ToString() => $"{Presentation?.Name} ({Server?.Name})";
}

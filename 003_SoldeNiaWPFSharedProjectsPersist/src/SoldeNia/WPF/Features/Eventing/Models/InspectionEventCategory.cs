namespace SoldeNia.WPF.Features.Eventing.Models;

/// <summary>
/// A named group of event templates in the event catalogue.
/// </summary>
public sealed class InspectionEventCategory
{
    public string Icon { get; set; }

    public IReadOnlyList<InspectionEvent> InspectionEvents { get; set; } = Array.Empty<InspectionEvent>();

    public string Name { get; set; }
}

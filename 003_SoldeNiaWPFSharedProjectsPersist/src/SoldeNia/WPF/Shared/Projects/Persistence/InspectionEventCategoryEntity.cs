namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Row for an event category; its events are rows of InspectionEvents that point back to it.
/// </summary>
public sealed class InspectionEventCategoryEntity
{
    public string? Icon { get; set; }

    public long Id { get; set; }

    public List<InspectionEventEntity> InspectionEvents { get; set; } = new();

    public string Name { get; set; } = string.Empty;
}

using SoldeNia.WPF.Features.Eventing.Models;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Row for an event template; its fields are stored as one JSON array of strings.
/// </summary>
public sealed class InspectionEventEntity
{
    public string? FieldsJson { get; set; }

    public long Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public Severity Severity { get; set; }

    public bool TakeStill { get; set; }
}

namespace SoldeNia.WPF.Features.Eventing.Models;

/// <summary>
/// An event template of the catalogue: the fields to fill in and whether a still is taken with it.
/// </summary>
public sealed class InspectionEvent
{
    public InspectionEvent(string name, Severity severity, IReadOnlyList<string> fields, bool takeStill)
    {
        Name = name;
        Severity = severity;
        Fields = fields;
        TakeStill = takeStill;
    }

    public IReadOnlyList<string> Fields { get; }

    public string Name { get; }

    public Severity Severity { get; }

    public bool TakeStill { get; }
}

namespace SoldeNia.WPF.Features.Eventing.Models;

/// <summary>
/// An event logged during a project; Id stays zero until the event store has saved it.
/// </summary>
public sealed class EventRecord
{
    public EventRecord(DateTimeOffset timestamp, string category, string eventName, Severity severity, string data, string? projectPlanItem)
    {
        Timestamp = timestamp;
        Category = category;
        EventName = eventName;
        Severity = severity;
        Data = data;
        ProjectPlanItem = projectPlanItem;
    }

    public string Category { get; }

    public string Data { get; }

    public string EventName { get; }

    public long Id { get; set; }

    public string? ProjectPlanItem { get; }

    public Severity Severity { get; }

    public DateTimeOffset Timestamp { get; }
}

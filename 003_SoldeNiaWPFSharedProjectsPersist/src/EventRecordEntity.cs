/*
 * Row shape for a recorded event: category, name, severity, string data, optional plan item and
 * UTC timestamp, keyed by a long Id.
 */
using SoldeNia.WPF.Features.Eventing.Models;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class EventRecordEntity
{
    public string Category { get; set; } = string.Empty;

    public string Data { get; set; } = string.Empty;

    public string EventName { get; set; } = string.Empty;

    public long Id { get; set; }

    public string? ProjectPlanItem { get; set; }

    public Severity Severity { get; set; }

    public DateTime TimestampUtc { get; set; }
}

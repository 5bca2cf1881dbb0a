namespace SoldeNia.WPF.Features.DataLogging.Persistence;

/// <summary>
/// Row for a data log entry; TimestampUtc drives the ordering and the time-window search.
/// </summary>
public sealed class DataLogEntity
{
    public string Data { get; set; } = string.Empty;

    public long Id { get; set; }

    public DateTime TimestampUtc { get; set; }
}

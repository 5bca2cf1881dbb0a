namespace SoldeNia.WPF.Infrastructure.Logging.Data;

/// <summary>
/// How serious a log entry is.
/// </summary>
public enum SoldeNiaLogSeverity
{
    Info,
    Warning
}

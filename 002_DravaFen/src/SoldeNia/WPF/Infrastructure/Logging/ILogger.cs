using SoldeNia.WPF.Infrastructure.Logging.Data;

namespace SoldeNia.WPF.Infrastructure.Logging;

/// <summary>
/// Writes the application's log entries.
/// </summary>
public interface ILogger
{
    /// <summary>
    /// Logs an application event, such as a status change.
    /// </summary>
    void LogEvent(SoldeNiaLogCategory category, SoldeNiaLogSeverity severity, string message);

    /// <summary>
    /// Logs a message under a title, such as a stack trace under the failure it explains.
    /// </summary>
    void LogMessage(SoldeNiaLogCategory category, SoldeNiaLogSeverity severity, string message, string title);
}

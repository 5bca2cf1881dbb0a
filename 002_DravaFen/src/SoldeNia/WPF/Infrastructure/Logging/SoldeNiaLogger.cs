using SoldeNia.WPF.Infrastructure.Logging.Data;
using SoldeNia.WPF.Shared.EventLogs;
using System.Diagnostics;

namespace SoldeNia.WPF.Infrastructure.Logging;

/// <summary>
/// The application's logger. Entries go to the Windows event log and the trace listeners through
/// <see cref="EventLogService"/>; once the event log refuses an entry, later entries only go to the
/// trace listeners.
/// </summary>
public class SoldeNiaLogger : ILogger
{
    private SoldeNiaLogger()
    {
    }

    public static SoldeNiaLogger Instance { get; } = new SoldeNiaLogger();

    public void LogEvent(SoldeNiaLogCategory category, SoldeNiaLogSeverity severity, string message)
    {
        Write(severity, $"{category}: {message}");
    }

    public void LogMessage(SoldeNiaLogCategory category, SoldeNiaLogSeverity severity, string message, string title)
    {
        Write(severity, $"{category}: {title}{Environment.NewLine}{message}");
    }

    private static void Write(SoldeNiaLogSeverity severity, string entry)
    {
        EventLogEntryType type = severity == SoldeNiaLogSeverity.Warning ? EventLogEntryType.Warning : EventLogEntryType.Information;
        EventLogService.WriteEntry(entry, type, EventLogDatabaseBehaviour.DisableIfFailure);
    }
}

using System.Diagnostics;

namespace SoldeNia.WPF.Shared.EventLogs;

/// <summary>
/// What happens when an entry cannot be written to the Windows event log.
/// </summary>
public enum EventLogDatabaseBehaviour
{
    /// <summary>The failure is traced and the next entry tries again.</summary>
    KeepTrying,
    /// <summary>The first failure stops every later write to the event log, so a failing log is not hit again.</summary>
    DisableIfFailure
}

/// <summary>
/// Writes application entries to the Windows event log and to the trace listeners. Where there is no
/// event log (other systems, tests), entries only go to the trace listeners.
/// </summary>
public static class EventLogService
{
    public const string DefaultSource = "DravaFen";

    static volatile bool eventLogDisabled;

    public static bool IsEventLogDisabled => eventLogDisabled;

    public static void WriteEntry(string message, EventLogEntryType type, int eventId)
        => Write(DefaultSource, message, type, eventId, EventLogDatabaseBehaviour.KeepTrying);

    public static void WriteEntry(string message, EventLogEntryType type, EventLogDatabaseBehaviour behaviour)
        => Write(DefaultSource, message, type, 0, behaviour);

    public static void WriteEntry(string source, string message, EventLogEntryType type, int eventId)
        => Write(source, message, type, eventId, EventLogDatabaseBehaviour.KeepTrying);

    static void Write(string source, string message, EventLogEntryType type, int eventId, EventLogDatabaseBehaviour behaviour)
    {
        Trace.WriteLine($"{DateTimeOffset.Now:O} {type} {source} ({eventId}): {message}");
        if (!OperatingSystem.IsWindows() || eventLogDisabled)
        {
            return;
        }
        try
        {
            EventLog.WriteEntry(source, message, type, eventId);
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"Event log write failed: {ex.Message}");
            if (behaviour == EventLogDatabaseBehaviour.DisableIfFailure)
            {
                eventLogDisabled = true;
            }
        }
    }
}

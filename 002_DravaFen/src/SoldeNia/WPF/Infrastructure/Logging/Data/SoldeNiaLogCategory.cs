namespace SoldeNia.WPF.Infrastructure.Logging.Data;

/// <summary>
/// What a log entry is about.
/// </summary>
public enum SoldeNiaLogCategory
{
    /// <summary>Something the application did or that happened to it, such as a status change.</summary>
    AppEvent,
    /// <summary>The cause of a failure, such as the stack trace of an exception.</summary>
    Causality
}

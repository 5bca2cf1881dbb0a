namespace SoldeNia.WPF.Shared.Dispatch;

/// <summary>
/// Runs work on the thread that owns the view, so view models can marshal without referencing WPF.
/// </summary>
public interface IDispatcher
{
    /// <summary>
    /// Runs the action on the dispatcher's thread and returns when it has run.
    /// </summary>
    void Invoke(Action action);
}

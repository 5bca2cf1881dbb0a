namespace SoldeNia.WPF.Shared.Dispatch;

/// <summary>
/// A dispatcher whose thread is the UI thread.
/// </summary>
public interface IUiDispatcher : IDispatcher
{
}

/*
 * Exposes one query, IsShuttingDown, for callers to check before acting.
 */
namespace SoldeNia.WPF.Shared.Dispatch;

public interface IAppStateService
{
    bool IsShuttingDown();
}

/*
 * Reports that the application is never shutting down: IsShuttingDown always returns false.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Shared.Dispatch;

namespace DravaFen.Services
{
    public class AppStateService : IAppStateService
    {
        public bool IsShuttingDown()
        {
            return false;
        }
    }
}

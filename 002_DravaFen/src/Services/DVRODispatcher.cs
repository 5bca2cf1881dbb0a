using SoldeNia.WPF.Shared.Dispatch;
using System.Windows;

namespace DravaFen.Services
{
    /// <summary>
    /// Implements the shared dispatcher contract so view models can marshal work without
    /// referencing WPF directly.
    /// </summary>
    public class DVRODispatcher : IDispatcher, IUiDispatcher
    {
        /// <summary>
        /// Runs the action on the application's UI thread.
        /// </summary>
        public void Invoke(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }
    }
}

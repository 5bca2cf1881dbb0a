using SoldeNia.WPF.Shared.Dispatch;

namespace SoldeNia.WPF.Shared.Unsorted;

public static class DispatcherProviderExtensions
{
    /// <summary>
    /// The dispatcher the program registered for its views and their inputs; null before it has.
    /// </summary>
    public static IDispatcher UsePreviewInputDispatcher()
    {
        return SoldeNia.Core.Desktop.IOC.SimpleIoc.Default.GetService<IDispatcher>();
    }

    /// <summary>
    /// Runs the action on the dispatcher, or at once where there is none.
    /// </summary>
    public static void InvokeOrRun(this IDispatcher dispatcher, Action action)
    {
        if (dispatcher is null)
        {
            action();
        }
        else
        {
            dispatcher.Invoke(action);
        }
    }
}

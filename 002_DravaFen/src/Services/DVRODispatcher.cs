using SoldeNia.WPF.Shared.Dispatch;
using System.Windows;

namespace DravaFen.Services
{
    /// <summary>
    /// Implements the shared dispatcher contract so view models can marshal work without
    /// referencing WPF directly.
    /// </summary>
    public class DVRODispatcher : IDispatcher
    {
    }
}

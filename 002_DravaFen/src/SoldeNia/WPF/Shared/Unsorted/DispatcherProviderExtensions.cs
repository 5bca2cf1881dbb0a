using SoldeNia.WPF.Shared.Dispatch;

namespace SoldeNia.WPF.Shared.Unsorted;

public static class DispatcherProviderExtensions
{
    public static IDispatcher UsePreviewInputDispatcher()
    {
        throw new NotImplementedException("gap: issue 11");
    }
}

/*
 * Implements IToasterService; its constructor takes a WPF Dispatcher but stores nothing.
 */
namespace SoldeNia.WPF.Shared.Toasts;

public class ToasterService : IToasterService
{
    public ToasterService(System.Windows.Threading.Dispatcher dispatcher)
    {
    }
}

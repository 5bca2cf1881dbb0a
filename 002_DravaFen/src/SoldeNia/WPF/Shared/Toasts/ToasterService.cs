namespace SoldeNia.WPF.Shared.Toasts;

public class ToasterService
{
}

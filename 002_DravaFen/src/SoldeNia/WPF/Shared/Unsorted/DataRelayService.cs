namespace SoldeNia.WPF.Shared.Unsorted;

public class DataRelayService
{
}

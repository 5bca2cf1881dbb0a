namespace SoldeNia.WPF.Shared.Unsorted;

public class RelaySender
{
}

namespace SoldeNia.WPF.Shared.Unsorted;

public interface IRecorder
{
}

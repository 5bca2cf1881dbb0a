namespace SoldeNia.WPF.Infrastructure.Communication;

public interface IReceiver<T>
{
}

namespace SoldeNia.WPF.Infrastructure.Communication;

public interface ISenderReceiver<T>
{
}

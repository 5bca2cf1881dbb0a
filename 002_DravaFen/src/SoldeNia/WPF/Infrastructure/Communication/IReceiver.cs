namespace SoldeNia.WPF.Infrastructure.Communication;

public interface IReceiver<T>
{
    event EventHandler<T> Received;
}

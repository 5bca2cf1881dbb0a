namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// A data input or output: raises each data line it receives and sends the data it is given.
/// </summary>
public interface ISenderReceiver<T>
{
    event EventHandler<string> DataReceived;

    Task SendAsync(T data);
}

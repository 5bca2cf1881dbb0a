namespace SoldeNia.WPF.Shared.Unsorted;

/// <summary>
/// Hands each data line it is given on to the outputs that listen to it.
/// </summary>
public class DataRelayService
{
    public event EventHandler<string> DataReceived;

    public void Relay(string data)
    {
        DataReceived?.Invoke(this, data);
    }
}

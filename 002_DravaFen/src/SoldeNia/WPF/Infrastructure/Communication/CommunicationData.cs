namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// One data line to send through a data output.
/// </summary>
public class CommunicationData
{
    public CommunicationData(string data)
    {
        Data = data;
    }

    public string Data { get; }
}

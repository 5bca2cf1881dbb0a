namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// A data input or output that is saved as a JSON file and made again from it at start.
/// </summary>
public interface ICommunicator : ISenderReceiver<CommunicationData>, IDisposable
{
}

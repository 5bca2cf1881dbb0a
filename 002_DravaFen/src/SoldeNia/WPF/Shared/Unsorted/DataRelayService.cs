using System.Collections.Concurrent;
using SoldeNia.WPF.Infrastructure.Communication;

namespace SoldeNia.WPF.Shared.Unsorted;

/// <summary>
/// Relays each data line of the inputs, and each line it is handed, to every data output, in order,
/// on a thread of its own.
/// </summary>
public class DataRelayService
{
    private readonly BlockingCollection<string> lines = new();
    private readonly DataIOCollectionVM dataIOCollection;

    public DataRelayService(DataIOCollectionVM dataIOCollection)
    {
        this.dataIOCollection = dataIOCollection;
        dataIOCollection.DataReceived += (s, line) => Relay(line);
        new Thread(Run) { IsBackground = true, Name = nameof(DataRelayService) }.Start();
    }

    public event EventHandler<string> DataRelayed;

    /// <summary>
    /// The latest line relayed.
    /// </summary>
    public string LatestData { get; private set; }

    public void Relay(string line)
    {
        if (!lines.IsAddingCompleted)
        {
            lines.Add(line);
        }
    }

    public void StopThread() => lines.CompleteAdding();

    private void Run()
    {
        foreach (string line in lines.GetConsumingEnumerable())
        {
            LatestData = line;
            foreach (ISenderReceiver<CommunicationData> output in dataIOCollection.Outputs.ToArray())
            {
                output.SendAsync(new CommunicationData(line)).Wait();
            }
            DataRelayed?.Invoke(this, line);
        }
    }
}

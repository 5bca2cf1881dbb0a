using System.Collections.Concurrent;
using SoldeNia.WPF.Infrastructure.Communication;

namespace SoldeNia.WPF.Shared.Unsorted;

/// <summary>
/// Hands each data line it is given, and each line of the data inputs, on to the outputs that listen
/// to it, and sends it to the data outputs, in order, on a thread of its own.
/// </summary>
public class DataRelayService
{
    private readonly BlockingCollection<string> lines = new();
    private readonly IEnumerable<ISenderReceiver<CommunicationData>> outputs;

    public DataRelayService()
        : this(Array.Empty<ISenderReceiver<CommunicationData>>())
    {
    }

    public DataRelayService(DataIOCollectionVM dataIOCollection)
        : this(dataIOCollection.Outputs)
    {
        dataIOCollection.DataReceived += (s, line) => Relay(line);
    }

    private DataRelayService(IEnumerable<ISenderReceiver<CommunicationData>> outputs)
    {
        this.outputs = outputs;
        new Thread(Run) { IsBackground = true, Name = nameof(DataRelayService) }.Start();
    }

    public event EventHandler<string> DataReceived;

    /// <summary>
    /// The latest line relayed.
    /// </summary>
    public string LatestData { get; private set; }

    /// <summary>
    /// Hands the line at once to the outputs that listen to it, and queues it for the data outputs.
    /// </summary>
    public void Relay(string data)
    {
        LatestData = data;
        DataReceived?.Invoke(this, data);
        if (!lines.IsAddingCompleted)
        {
            lines.Add(data);
        }
    }

    public void StopThread() => lines.CompleteAdding();

    private void Run()
    {
        foreach (string line in lines.GetConsumingEnumerable())
        {
            foreach (ISenderReceiver<CommunicationData> output in outputs.ToArray())
            {
                output.SendAsync(new CommunicationData(line)).Wait();
            }
        }
    }
}

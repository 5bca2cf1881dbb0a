using DravaFen.Features.Output;

namespace SymeBex.FenreRia.Utilities;

/// <summary>
/// Keeps the outputs that this computer offers on the network: the named outputs that are started.
/// </summary>
public static class IPUtilities
{
    public static IReadOnlyList<(string Name, StreamOutput Output)> SoldeNiaOutputs { get; private set; } = [];

    public static void SoldeNiaOutputAdded(IEnumerable<(string, StreamOutput)> outputs) => Publish(outputs);

    public static void SoldeNiaOutputRemoved(IEnumerable<(string, StreamOutput)> outputs) => Publish(outputs);

    private static void Publish(IEnumerable<(string, StreamOutput)> outputs)
    {
        SoldeNiaOutputs = outputs.Where(o => o.Item2?.IsStarted == true).ToList();
    }
}

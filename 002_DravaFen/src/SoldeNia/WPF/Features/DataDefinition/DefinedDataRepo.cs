using System.Collections.Concurrent;

namespace SoldeNia.WPF.Features.DataDefinition;

public class DefinedDataRepo
{
    /// <summary>
    /// The latest value of each defined data item, by name.
    /// </summary>
    public ConcurrentDictionary<string, string> Data { get; } = new();
}

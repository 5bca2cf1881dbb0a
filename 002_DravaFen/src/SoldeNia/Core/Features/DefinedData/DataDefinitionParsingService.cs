using SoldeNia.WPF.Shared.DefinedData;

namespace SoldeNia.Core.Features.DefinedData;

/// <summary>
/// Reads data definitions out of "name=value" pairs apart by commas.
/// </summary>
public class DataDefinitionParsingService : IDataDefinitionParsingService
{
    public event EventHandler<Dictionary<string, string>> DataDefined;

    public void Parse(string line)
    {
        var definitions = line.Split(',').Select(p => p.Split('=', 2)).Where(p => p.Length == 2)
            .ToDictionary(p => p[0].Trim(), p => p[1].Trim());
        if (definitions.Count > 0)
        {
            DataDefined?.Invoke(this, definitions);
        }
    }
}

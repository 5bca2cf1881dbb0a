namespace SoldeNia.WPF.Shared.DefinedData;

/// <summary>
/// Reads data definitions (names and their values) out of a source, raising each set it finds.
/// </summary>
public interface IDataDefinitionParsingService
{
    event EventHandler<Dictionary<string, string>> DataDefined;
}

namespace SoldeNia.Core.Features.DefinedData;

public interface IDefinedDataRepo
{
    /// <summary>
    /// Takes the values of the data definitions, by their names.
    /// </summary>
    void Define(IReadOnlyDictionary<string, string> definitions);
}

using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Shared.DefinedData;

namespace SoldeNia.Core.Features.DefinedData;

/// <summary>
/// Puts the data definitions that parsing services find into the defined data.
/// </summary>
public class DataDefiningService
{
    private readonly IDefinedDataRepo repo;

    public DataDefiningService(IDefinedDataRepo repo, DefinedDataRepo definedDataRepo)
    {
        this.repo = repo;
        DefinedDataRepo = definedDataRepo;
    }

    public DefinedDataRepo DefinedDataRepo { get; }

    public void Add(IDataDefinitionParsingService parsingService)
    {
        parsingService.DataDefined += (s, definitions) => repo.Define(definitions);
    }
}

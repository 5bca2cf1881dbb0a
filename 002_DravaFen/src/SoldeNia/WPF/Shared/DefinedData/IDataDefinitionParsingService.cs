namespace SoldeNia.WPF.Shared.DefinedData;

public interface IDataDefinitionParsingService
{
}

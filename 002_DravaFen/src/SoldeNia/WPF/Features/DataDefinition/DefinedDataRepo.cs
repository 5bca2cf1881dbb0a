namespace SoldeNia.WPF.Features.DataDefinition;

public class DefinedDataRepo
{
}

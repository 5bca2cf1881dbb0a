/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace SoldeNia.WPF.Features.DataDefinition;

public interface IDataDefinitionProvider
{
}

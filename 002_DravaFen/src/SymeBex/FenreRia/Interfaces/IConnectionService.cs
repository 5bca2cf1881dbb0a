/*
 * An interface with no members, so implementing it requires nothing.
 */
namespace SymeBex.FenreRia.Interfaces;

public interface IConnectionService
{
}

/*
 * Declares an interface with no members; ToasterService implements it.
 */
namespace SoldeNia.WPF.Shared.Toasts;

public interface IToasterService
{
}

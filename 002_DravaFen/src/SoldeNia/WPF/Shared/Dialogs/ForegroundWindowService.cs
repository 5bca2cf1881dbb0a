/*
 * Declares ForegroundWindowService, a class with no members or state.
 */
namespace SoldeNia.WPF.Shared.Dialogs;

public class ForegroundWindowService
{
}

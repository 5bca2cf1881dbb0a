/*
 * Declares an empty LiveSourceVM class that holds no state and has no members.
 */
namespace SymeBex.FenreRia.ViewModels;

public class LiveSourceVM
{
}

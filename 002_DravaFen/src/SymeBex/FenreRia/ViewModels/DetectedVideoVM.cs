/*
 * Declares an empty DetectedVideoVM class that holds no state and has no members.
 */
namespace SymeBex.FenreRia.ViewModels;

public class DetectedVideoVM
{
}

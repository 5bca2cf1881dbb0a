/*
 * Declares an empty CaptureSourceVM class that holds no state and has no members.
 */
namespace SymeBex.FenreRia.ViewModels;

public class CaptureSourceVM
{
}

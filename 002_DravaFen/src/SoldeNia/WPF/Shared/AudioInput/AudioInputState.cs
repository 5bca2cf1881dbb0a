/*
 * Declares AudioInputState, a class with no members or state.
 */
namespace SoldeNia.WPF.Shared.AudioInput;

public class AudioInputState
{
}

/*
 * Declares an interface with no members; any class may implement it.
 */
namespace SoldeNia.WPF.Shared.AudioInput;

public interface IReadOnlyAudioInputState
{
}

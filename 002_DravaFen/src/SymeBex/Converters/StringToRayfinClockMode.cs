/*
 * Declares an empty StringToRayfinClockMode class that holds no state and has no members.
 */
namespace SymeBex.Converters;

public class StringToRayfinClockMode
{
}

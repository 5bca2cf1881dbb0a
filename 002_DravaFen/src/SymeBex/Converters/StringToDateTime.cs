/*
 * Declares an empty StringToDateTime class that holds no state and has no members.
 */
namespace SymeBex.Converters;

public class StringToDateTime
{
}

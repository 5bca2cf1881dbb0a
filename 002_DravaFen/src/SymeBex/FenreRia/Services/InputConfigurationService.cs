/*
 * Declares an empty InputConfigurationService class that holds no state and has no members.
 */
namespace SymeBex.FenreRia.Services;

public class InputConfigurationService
{
}

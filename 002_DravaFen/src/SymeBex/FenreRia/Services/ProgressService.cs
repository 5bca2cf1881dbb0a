/*
 * Declares an empty ProgressService class that holds no state and has no members.
 */
namespace SymeBex.FenreRia.Services;

public class ProgressService
{
}

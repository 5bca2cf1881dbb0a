namespace SymeBex.Services;

/// <summary>
/// Its registration in the shared container marks that a locator has already set the program up.
/// </summary>
public class MultiRoleFilterService
{
}

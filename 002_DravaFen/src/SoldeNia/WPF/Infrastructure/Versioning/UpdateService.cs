namespace SoldeNia.WPF.Infrastructure.Versioning;

/// <summary>
/// The program's own updates, offered by the locator to its views.
/// </summary>
public class UpdateService
{
}

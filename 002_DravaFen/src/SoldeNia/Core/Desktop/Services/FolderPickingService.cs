namespace SoldeNia.Core.Desktop.Services;

/// <summary>
/// The folder picker the locator offers its views; the pickers of the features hold their own dialogs.
/// </summary>
public class FolderPickingService
{
}

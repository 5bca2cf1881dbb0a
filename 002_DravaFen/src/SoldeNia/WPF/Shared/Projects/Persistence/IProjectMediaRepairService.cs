namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Mends the media index of a project as it opens.
/// </summary>
public interface IProjectMediaRepairService
{
    /// <summary>
    /// Paths in the index may be relative to the project's directory.
    /// </summary>
    Task RepairAsync(IProjectStores stores, string projectDirectory);
}

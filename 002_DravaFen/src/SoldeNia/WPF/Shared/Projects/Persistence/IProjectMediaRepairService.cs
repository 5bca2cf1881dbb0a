namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Mends the media index of a project as it opens.
/// </summary>
public interface IProjectMediaRepairService
{
    Task RepairAsync(IProjectStores stores);
}

namespace SoldeNia.WPF.Shared.Projects.Persistence;

public interface IProjectMediaRepairService
{
}

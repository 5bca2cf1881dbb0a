namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Opens the stores of the project database at a path.
/// </summary>
public interface IProjectStoresFactory
{
    Task<IProjectStores> CreateAsync(string databasePath);
}

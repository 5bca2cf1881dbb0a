using SoldeNia.WPF.Shared.Projects.Persistence;

namespace SoldeNia.WPF.Shared.Projects;

public interface IProjectContext
{
    string ProjectName { get; }

    /// <summary>
    /// The stores of the open project's database.
    /// </summary>
    IProjectStores Stores { get; }
}

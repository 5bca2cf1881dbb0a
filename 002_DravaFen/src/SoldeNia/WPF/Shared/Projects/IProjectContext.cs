using SoldeNia.WPF.Shared.Projects.Persistence;

namespace SoldeNia.WPF.Shared.Projects;

/// <summary>
/// The project that is open: its directory and the stores of its database.
/// </summary>
public interface IProjectContext
{
    /// <summary>
    /// Null while no project is open.
    /// </summary>
    IProjectStores Stores { get; }

    string ProjectDirectory { get; }

    string ProjectName { get; }

    event EventHandler ProjectChanged;

    void Open(string projectDirectory, IProjectStores stores);
}

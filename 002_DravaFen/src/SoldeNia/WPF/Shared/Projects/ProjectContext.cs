/*
 * Holds the open project's directory and stores, replaces both on each Open, then raises
 * ProjectChanged.
 */
using System.IO;
using SoldeNia.WPF.Shared.Projects.Persistence;

namespace SoldeNia.WPF.Shared.Projects;

public class ProjectContext : IProjectContext
{
    public IProjectStores Stores { get; private set; }

    public string ProjectDirectory { get; private set; }

    /// <summary>
    /// The last segment of the directory path, or null while none is open.
    /// </summary>
    public string ProjectName => Path.GetFileName(ProjectDirectory);

    public event EventHandler ProjectChanged;

    public void Open(string projectDirectory, IProjectStores stores)
    {
        ProjectDirectory = projectDirectory;
        Stores = stores;
        // Raised only after both properties are set, so handlers see the new project.
        ProjectChanged?.Invoke(this, EventArgs.Empty);
    }
}

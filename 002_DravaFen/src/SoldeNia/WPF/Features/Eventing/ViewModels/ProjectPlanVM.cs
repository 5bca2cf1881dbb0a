using GalaSoft.MvvmLight;
using System.IO;

namespace SoldeNia.WPF.Features.Eventing.ViewModels;

/// <summary>
/// The project plan: the directories of the project, one a plan item; events are logged under the
/// selected one.
/// </summary>
public class ProjectPlanVM : ObservableObject
{
    private IReadOnlyList<string> directories = Array.Empty<string>();
    private string projectDirectory;
    private string selectedDirectory;

    public IReadOnlyList<string> Directories { get => directories; private set => Set(ref directories, value); }

    public string SelectedDirectory { get => selectedDirectory; set => Set(ref selectedDirectory, value); }

    /// <summary>
    /// True once a project's directories are loaded, so that directories can be made in it.
    /// </summary>
    public bool IsProjectOpen => projectDirectory != null;

    public void Load(string projectDirectory)
    {
        this.projectDirectory = projectDirectory;
        Directories = Directory.GetDirectories(projectDirectory).Select(Path.GetFileName).Order().ToList();
    }

    public void CreateDirectory(string name)
    {
        Directory.CreateDirectory(Path.Combine(projectDirectory, name));
        Load(projectDirectory);
        SelectedDirectory = name;
    }
}

namespace SoldeNia.WPF.Shared.Projects;

public interface IProjectContext
{
    string ProjectName { get; }
}

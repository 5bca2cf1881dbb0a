namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// The data definitions kept with a project.
/// </summary>
public interface IProjectDataDefinitionStore
{
}

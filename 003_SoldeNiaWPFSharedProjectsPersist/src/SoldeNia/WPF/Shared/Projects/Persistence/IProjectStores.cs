namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Every store of one project database.
/// </summary>
public interface IProjectStores
{
    IProjectDataDefinitionStore DataDefinitions { get; }

    IProjectDataLogStore DataLogs { get; }

    IProjectEventStore Events { get; }

    IProjectInspectionEventStore InspectionEvents { get; }

    IProjectMediaStore Media { get; }

    /// <summary>
    /// Creates the schema of a new database, or upgrades an older one.
    /// </summary>
    Task EnsureCreatedAsync(CancellationToken cancellationToken = default);
}

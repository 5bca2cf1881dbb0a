using SoldeNia.WPF.Features.Eventing.Models;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// The project's event catalogue: categories and their event templates.
/// </summary>
public interface IProjectInspectionEventStore
{
    Task<IReadOnlyList<InspectionEventCategory>> GetCategoriesAsync(CancellationToken cancellationToken = default);

    Task SaveCategoriesAsync(IEnumerable<InspectionEventCategory> categories, CancellationToken cancellationToken = default);
}

/*
 * Declares asynchronous add, list, update and delete operations over a project's event records;
 * AddAsync hands an EventRecord back, and deletion goes by a long id rather than by record.
 */
using SoldeNia.WPF.Features.Eventing.Models;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// The events logged during a project.
/// </summary>
public interface IProjectEventStore
{
    Task<EventRecord> AddAsync(EventRecord eventRecord, CancellationToken cancellationToken = default);

    Task DeleteAsync(long id, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<EventRecord>> GetAllAsync(CancellationToken cancellationToken = default);

    Task UpdateAsync(EventRecord eventRecord, CancellationToken cancellationToken = default);
}

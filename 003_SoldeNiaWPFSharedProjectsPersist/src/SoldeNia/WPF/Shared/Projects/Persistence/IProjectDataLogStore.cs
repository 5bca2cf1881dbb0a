using SoldeNia.WPF.Features.DataLogging;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Timestamped data entries of a project.
/// </summary>
public interface IProjectDataLogStore
{
    Task AddAsync(DataLog log, CancellationToken cancellationToken = default);

    Task AddRangeAsync(IEnumerable<DataLog> logs, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<DataLog>> GetAllAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// The data of the entry nearest the given time within the tolerance; null when none.
    /// </summary>
    Task<string?> GetDataAtTimeAsync(DateTimeOffset dateTimeOffset, TimeSpan tolerance, CancellationToken cancellationToken = default);

    /// <summary>
    /// Within the tolerance, the data of the nearest entry for each "$" token.
    /// </summary>
    Task<IEnumerable<string?>> GetDistinctDataAtTimeAsync(DateTimeOffset dateTimeOffset, TimeSpan tolerance, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<DataLog>> GetRangeAsync(DateTimeOffset start, DateTimeOffset end, CancellationToken cancellationToken = default);
}

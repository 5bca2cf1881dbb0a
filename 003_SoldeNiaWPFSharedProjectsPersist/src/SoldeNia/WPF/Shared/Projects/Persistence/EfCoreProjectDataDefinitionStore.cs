using Microsoft.EntityFrameworkCore;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// The project's data-definition store, over the same DbContext factory as the other stores.
/// </summary>
public sealed class EfCoreProjectDataDefinitionStore : IProjectDataDefinitionStore
{
    public EfCoreProjectDataDefinitionStore(IDbContextFactory<ReviewStudioDbContext> dbContextFactory) =>
        ArgumentNullException.ThrowIfNull(dbContextFactory);
}

namespace SoldeNia.WPF.Shared.TimeSource;

/// <summary>
/// A clock the program stamps its media and overlays with.
/// </summary>
public interface ITimeSourceService
{
    DateTimeOffset Now();
}

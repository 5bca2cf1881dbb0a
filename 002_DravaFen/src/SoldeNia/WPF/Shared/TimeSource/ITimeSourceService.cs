using SoldeNia.Nexus;

namespace SoldeNia.WPF.Shared.TimeSource;

/// <summary>
/// A clock the program stamps its media and overlays with.
/// </summary>
public interface ITimeSourceService
{
    DateTimeOffset Now();

    /// <summary>
    /// Whether Now gives the source's own time; a source that has lost its feed says false.
    /// </summary>
    bool IsValid => true;

    /// <summary>
    /// The time taken from a GPS or other data input, where the source has one.
    /// </summary>
    DataTimeSource GpsTimeSource => null;

    NexusTimeSource NexusTimeSource => null;
}

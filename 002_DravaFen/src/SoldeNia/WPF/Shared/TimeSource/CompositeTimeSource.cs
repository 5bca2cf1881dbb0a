using SoldeNia.Nexus;

namespace SoldeNia.WPF.Shared.TimeSource;

/// <summary>
/// The program's time: the Nexus time while it is valid, else the GPS (data) time while that is
/// valid, else the fallback.
/// </summary>
public class CompositeTimeSource : ITimeSourceService
{
    private readonly ITimeSourceService fallback;

    public CompositeTimeSource(DataTimeSource gpsTimeSource, NexusTimeSource nexusTimeSource, ITimeSourceService fallback)
    {
        GpsTimeSource = gpsTimeSource;
        NexusTimeSource = nexusTimeSource;
        this.fallback = fallback;
    }

    public DataTimeSource GpsTimeSource { get; }

    public NexusTimeSource NexusTimeSource { get; }

    public DateTimeOffset Now()
    {
        if (NexusTimeSource.IsValid)
        {
            return NexusTimeSource.Now();
        }
        return GpsTimeSource.IsValid ? GpsTimeSource.Now() : fallback.Now();
    }

    public override string ToString() => "Composite Time Source";
}

using DravaFen.Features.Output;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// What the OBS browser overlay is given: where the overlay sits, the output it loads and which
/// clocks show their date.
/// </summary>
public class ObsGraphicOverlayApiHandler
{
    public OverlayPositions OverlayPositions { get; } = new();

    public ObsLoaderVM ObsLoaderVM { get; } = new();

    public OverlayVisibleClocks OverlayVisibleClocks { get; } = new();
}

public class OverlayPositions
{
    public double XPos1 { get; set; }

    public double YPos1 { get; set; }
}

public class ObsLoaderVM
{
    public StreamOutput EdgeSource { get; set; }
}

public class OverlayVisibleClocks
{
    /// <summary>
    /// Whether each clock, by its name, shows the date.
    /// </summary>
    public ClockFlags DateIsPRActive { get; } = new();
}

public class ClockFlags
{
    private readonly Dictionary<string, bool> flags = new();

    public bool this[string selected_item_Name]
    {
        get => flags.TryGetValue(selected_item_Name, out bool active) && active;
        set => flags[selected_item_Name] = value;
    }
}

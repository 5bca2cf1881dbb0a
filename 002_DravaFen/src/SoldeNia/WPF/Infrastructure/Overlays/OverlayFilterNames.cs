namespace SoldeNia.WPF.Infrastructure.Overlays;

/// <summary>
/// The names of the video filters that overlays go through.
/// </summary>
public static class OverlayFilterNames
{
    /// <summary>
    /// The DVR's filter, as the DVR last reported it.
    /// </summary>
    public static string DVRFilterName { get; set; }
}

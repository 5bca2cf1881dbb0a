// Stands in for the CodeMeter runtime, the licence dongle (a USB device) and its driver, which are not
// to be had here: no dongle is attached, so the search finds no product code.
namespace CodeMeter;

public static class CmContainer
{
    /// <summary>
    /// The product codes that the attached dongles hold.
    /// </summary>
    public static IReadOnlyCollection<uint> ProductCodes() => [];
}

/*
 * Names two clock modes, GNSS with value 0 and NTP with value 1.
 */
namespace SymeBex.Enums;

public enum RayfinClockMode
{
    GNSS,
    NTP,
}

/*
 * Kinds of auxiliary device; NoDevice is zero, the enum's default value.
 */
namespace DravaFen.Features.Rayfin;

public enum AuxDeviceTypes
{
    NoDevice = 0,
    AquoreaMk3 = 1,
    TTLLaser = 2,
    TTLLaserNMEA = 3,
    KongsbergPanTilt = 4,
    STRMultiSenseTTL = 5,
}

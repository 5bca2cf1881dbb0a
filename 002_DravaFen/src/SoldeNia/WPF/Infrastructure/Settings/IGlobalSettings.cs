namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// The global settings that are read through <see cref="SettingsManager.GlobalSettings"/>.
/// </summary>
public interface IGlobalSettings
{
    /// <summary>
    /// Whether entries are stamped with GPS time (when the GPS source has a valid time) rather than
    /// the local clock.
    /// </summary>
    bool UseGPSTime { get; }
}

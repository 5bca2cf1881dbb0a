namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// Holds the settings that code everywhere reads without having them handed in.
/// </summary>
public static class SettingsManager
{
    /// <summary>
    /// The program's global settings; the program sets them once they are created.
    /// </summary>
    public static IGlobalSettings GlobalSettings { get; set; }
}

namespace SoldeNia.WPF.Infrastructure.Settings;

public static class SettingsHelpers
{
    /// <summary>
    /// The settings object of the type that the program registered.
    /// </summary>
    public static T Settings<T>()
    {
        return SoldeNia.Core.Desktop.IOC.SimpleIoc.Default.GetService<T>();
    }
}

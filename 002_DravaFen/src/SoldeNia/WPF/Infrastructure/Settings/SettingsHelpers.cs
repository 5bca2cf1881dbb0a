namespace SoldeNia.WPF.Infrastructure.Settings;

public static class SettingsHelpers
{
    public static T Settings<T>()
    {
        throw new NotImplementedException("gap: issue 11");
    }
}

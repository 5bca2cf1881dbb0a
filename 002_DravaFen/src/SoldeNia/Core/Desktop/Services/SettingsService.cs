using SoldeNia.WPF.Shared.Abstractions;

namespace SoldeNia.Core.Desktop.Services;

/// <summary>
/// Keeps the program's live settings objects, the ones that are restored at start and saved while it
/// runs.
/// </summary>
public class SettingsService
{
    private readonly List<ISetting> settings = new();

    /// <summary>
    /// A copy, so it can be walked on a timer thread while settings are added.
    /// </summary>
    public IReadOnlyList<ISetting> Settings
    {
        get
        {
            lock (settings)
            {
                return settings.ToArray();
            }
        }
    }

    /// <summary>
    /// Raised as a setting joins, before it is among the settings.
    /// </summary>
    public event EventHandler<ISetting> Joining;

    public void Add(ISetting setting)
    {
        Joining?.Invoke(this, setting);
        lock (settings)
        {
            settings.Add(setting);
        }
    }
}

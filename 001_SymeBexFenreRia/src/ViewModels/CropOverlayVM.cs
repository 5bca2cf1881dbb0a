using SoldeNia.Standard.Settings;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.ViewModels;

/// <summary>
/// The crop overlay over the previews, at the place it was left at.
/// </summary>
public class CropOverlayVM
{
    public string Name => nameof(CropOverlayVM);

    public double X { get; set; }

    public double Y { get; set; }

    /// <summary>
    /// Puts the overlay's place into the settings model named after it.
    /// </summary>
    public Task LoadTabularSettingsVMAsync(VMSettingsModel settings)
    {
        settings.X = X;
        settings.Y = Y;
        return Task.CompletedTask;
    }
}

/// <summary>
/// The side bar beside the previews; collapsed, it takes no width.
/// </summary>
public class SidebarVM
{
    public double SidebarWidthCollapsed => 0;
}

/// <summary>
/// The views' own settings: the layout open at close is the next start's layout unless turned off.
/// </summary>
public record ViewSettings(AppSettings AppSettings);

public record AppSettings(PreviewStartupSettings PreviewStartup);

public record PreviewStartupSettings(bool SaveProfileOnClose = true);

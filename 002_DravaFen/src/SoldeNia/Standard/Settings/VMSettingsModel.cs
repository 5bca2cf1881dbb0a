namespace SoldeNia.Standard.Settings;

/// <summary>
/// The saved place of a view model's view, by the view model's name.
/// </summary>
public class VMSettingsModel
{
    public string Name { get; set; }

    public double X { get; set; }

    public double Y { get; set; }
}

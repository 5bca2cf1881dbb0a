/*
 * Keeps the overlay text as the non-blank project name, location and client, joined by " | " and
 * rebuilt on every set.
 */
namespace SymeBex.Overlay.ViewModels;

/// <summary>
/// The project header: project name, location and client in one line.
/// </summary>
public class ShowProjectHeaderOverlayVM : OverlayVM
{
    private string client;
    private string location;
    private string projectName;

    public string ProjectName { get => projectName; set { projectName = value; UpdateText(); } }

    public string Location { get => location; set { location = value; UpdateText(); } }

    public string Client { get => client; set { client = value; UpdateText(); } }

    public void HideAfterBottomTimer(TimeSpan time)
    {
        // With no callback, IsEnabled is left unchanged after the time hides the overlay.
        ShowFor(time, null);
    }

    private void UpdateText()
    {
        // For example, name "A", a blank location and client "B" give "A | B"; all blank gives an
        // empty string.
        Text = string.Join(" | ", new[] { ProjectName, Location, Client }.Where(x => !string.IsNullOrWhiteSpace(x)));
    }
}

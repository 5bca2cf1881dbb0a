namespace DravaFen.ViewModels;

/// <summary>
/// The MPEG video settings of an output, under the name of the video settings profile they come
/// from.
/// </summary>
public class VideoSettingsVM
{
    /// <summary>
    /// The profile that outputs take at start, as the global settings name it.
    /// </summary>
    public static string DefaultProfileName { get; set; }

    public string ProfileName { get; private set; }

    public Task LoadProfileAsync(string profileName)
    {
        ProfileName = profileName;
        return Task.CompletedTask;
    }
}

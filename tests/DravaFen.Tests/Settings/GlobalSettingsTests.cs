/*
 * Tests the global settings and the profiles over a JSON settings store in a folder for each test.
 * A helper builds each GlobalSettingsVM inside a settings service and a timed service with a
 * one-hour interval. The tests save and restore settings into a fresh view model, check that a
 * damaged file throws while the values stay, and save seeded shows with the default profile.
 */
using DravaFen.Features.Profiles;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Core.Features.Client;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.AudioInput;
using Xunit;

namespace DravaFen.Tests.Settings;

/// <summary>
/// The global settings and the profiles as the locator creates, loads and seeds them, over the
/// settings store in a folder of their own.
/// </summary>
/// <summary>ProfileService.DefaultProfile is shared: tests that make a ProfileService run one at a time.</summary>
[Collection(nameof(ProfileService))]
public class GlobalSettingsTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // An IOException while deleting the folder is ignored, so cleanup cannot fail a test.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    private GlobalSettingsVM CreateGlobalSettings(out TimedSettingsService service)
    {
        var settings = new SettingsService();
        // The hour-long interval is far beyond a test's length, so each test saves through an
        // explicit Save call.
        service = new TimedSettingsService(new JSONFileCRUD(folder), settings, TimeSpan.FromHours(1));
        var globalSettings = new GlobalSettingsVM(service);
        // The view model is added to the settings service the timed service was given, so Save and
        // the loads below include it.
        settings.Add(globalSettings);
        return globalSettings;
    }

    [Fact]
    public async Task SavedSettings_AreRestoredIntoANewGlobalSettingsVM_WhichIsAppliedOnceLoaded()
    {
        GlobalSettingsVM saved = CreateGlobalSettings(out TimedSettingsService first);
        var changed = new List<string>();
        saved.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        saved.ToGridModeCmd.Execute(null);
        saved.EventName = "Dive 12";
        saved.AddInputPlugin();
        first.Save();
        Assert.Contains(nameof(GlobalSettingsVM.IsGridLayout), changed);

        GlobalSettingsVM restored = CreateGlobalSettings(out _);
        // Applying starts before loading and must stay pending until the load completes.
        Task applied = restored.ApplyGlobalSettingsAsync(null);
        Assert.False(applied.IsCompleted);
        bool succeeded = false;
        await restored.LoadGlobalSettingsAsync(() => succeeded = true);
        await applied.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.True(succeeded);
        // After loading, the static SettingsManager.GlobalSettings points at the loaded instance.
        Assert.Same(restored, SettingsManager.GlobalSettings);
        Assert.True(restored.IsGridLayout);
        Assert.True(restored.ShowStillsButton);
        Assert.Equal("Dive 12", restored.EventName);
        // AddInputPlugin added one plugin named Input, which was saved and restored.
        Assert.Equal(["Input"], restored.Plugins);
        restored.ToPriorityModeCmd.Execute(null);
        Assert.False(restored.IsGridLayout);
    }

    [Fact]
    public async Task ADamagedFile_IsReportedToTheCaller_AndTheSettingsKeepTheirValues()
    {
        // Settings are stored at folder/type full name/id.json, and the global settings use id 0.
        string path = Path.Combine(folder, typeof(GlobalSettingsVM).FullName, "0.json");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "{ \"EventName\": ");
        GlobalSettingsVM globalSettings = CreateGlobalSettings(out _);
        globalSettings.EventName = "live";
        bool succeeded = false;

        var error = await Assert.ThrowsAsync<InvalidDataException>(() => globalSettings.LoadGlobalSettingsAsync(() => succeeded = true));

        // The message starts with the type name and the id, 0.
        Assert.StartsWith($"{nameof(GlobalSettingsVM)} 0:", error.Message);
        Assert.False(succeeded);
        // The value set before the failed load is kept, and RayfinDetectionEnabled is still true
        // without having been set.
        Assert.Equal("live", globalSettings.EventName);
        Assert.True(globalSettings.RayfinDetectionEnabled);
        // Applying still completes after a failed load.
        await globalSettings.ApplyGlobalSettingsAsync(null).WaitAsync(TimeSpan.FromSeconds(5));
    }

    [Fact]
    public void TheSeededShows_AreSavedWithTheSelectedDefaultProfile_AndAShowAddedLater()
    {
        var profiles = new ProfileService(new AutoIncrementCRUD<Profile>(new JSONFileCRUD(folder)));
        Assert.Empty(profiles.Profiles);
        var waveform = new WaveformGraphSettings { WaveformPlotModel = WaveformPlotModel.SetupResetModel(3), MinPage = 2, MaxPage = 10 };
        ShowConfiguration.AddShowConfiguration(new() { ShowName = "Normal Mode", Color = 5, WaveformGraphSettings = waveform });
        ShowConfiguration.AddShowConfiguration(new() { ShowName = "High Noon", Color = 9, WaveformGraphSettings = waveform });
        // Selecting the default profile after subscribing saves it with the two shows added above.
        profiles.SubscribeToProfileChanges(null);
        profiles.SelectedProfile = ProfileService.DefaultProfile;

        var next = new ProfileService(new AutoIncrementCRUD<Profile>(new JSONFileCRUD(folder)));
        Profile stored = Assert.Single(next.Profiles);
        // Loading a stored profile makes it the shared DefaultProfile, which is why these tests
        // run in one collection.
        Assert.Same(stored, ProfileService.DefaultProfile);
        Assert.Equal(["Normal Mode", "High Noon"], stored.Shows.Select(s => s.ShowName));
        // SetupResetModel(3) gave a plot model with 3 channels, which is restored from the file.
        Assert.Equal(3, stored.Shows[1].WaveformGraphSettings.WaveformPlotModel.Channels);

        ShowConfiguration.AddShowConfiguration(new() { ShowName = "Dusk", Color = 3 });
        next.SelectedProfile = ProfileService.DefaultProfile;
        // Reselecting the profile after adding Dusk saves it again: record 1 now holds 3 shows,
        // still as a single profile.
        Assert.Equal(3, new AutoIncrementCRUD<Profile>(new JSONFileCRUD(folder)).Read(1).Shows.Count);
        Assert.Single(next.Profiles);
    }
}

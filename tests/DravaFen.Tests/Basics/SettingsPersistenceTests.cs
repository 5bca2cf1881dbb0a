/*
 * Tests that settings objects are written as JSON files under a temporary folder and read back by
 * id. The first test has TimedSettingsService save a changed setting on its timer, then restores
 * it into a new live object while leaving unsaved state alone. The second checks that one file
 * that cannot be applied raises ApplySettingsError while the other files still load. The third
 * checks that AutoIncrementCRUD numbers records 1, 2, 3 and carries on from the stored records
 * after a reload. Every test instance uses its own folder, which Dispose removes.
 */
using System.Text.Json.Serialization;
using DravaFen.Services;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using Xunit;

namespace DravaFen.Tests.Basics;

public class SettingsPersistenceTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh, empty folder and no
    /// test reads another test's files.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // The delete is recursive, and IOException is swallowed. That also covers
        // DirectoryNotFoundException, which is thrown when a test never created the folder.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public async Task TimedSettingsService_SavesOnItsTimer_AndTheSettingIsReadBackById()
    {
        var channel = new ChannelSetting { Id = 3, Name = "Port", Selected = "Cam 2" };
        var settings = new SettingsService();
        settings.Add(channel);
        // The 20 ms interval makes the timer save soon after the change below, so the polling loop
        // does not wait long.
        var service = new TimedSettingsService(new JSONFileCRUD(folder), settings, TimeSpan.FromMilliseconds(20));
        bool loaded = false;
        service.SettingsLoaded += (s, e) => loaded = true;

        await service.LoadAsync();
        Assert.True(loaded);
        // The change is made after the load, so only a timed save can write it to disk.
        channel.Name = "Starboard";

        ChannelSetting saved = null;
        // The loop polls up to 250 times at 20 ms each, about 5 s, and stops as soon as the file
        // holds the new name. A read that collides with the service writing the file throws
        // IOException, and that poll is simply retried.
        for (int i = 0; i < 250 && saved?.Name != "Starboard"; i++)
        {
            await Task.Delay(20);
            try { saved = (ChannelSetting)new JSONFileCRUD(folder).Read(typeof(ChannelSetting), 3); } catch (IOException) { }
        }
        Assert.Equal("Starboard", saved?.Name);
        // SelectedName is in the file only because PrepareToSave copied Selected into it before
        // the save. Selected itself is JsonIgnore.
        Assert.Equal("Cam 2", saved.SelectedName);

        // A new start restores it by id into the live object; what is not saved keeps its live value.
        var restored = new ChannelSetting { Id = 3, Selected = "live" };
        var other = new ChannelSetting { Id = 4, Name = "unsaved" };
        var next = new SettingsService();
        next.Add(restored);
        next.Add(other);
        // The one-hour interval keeps a timed save from running during this check.
        await new TimedSettingsService(new JSONFileCRUD(folder), next, TimeSpan.FromHours(1)).LoadAsync();
        Assert.Equal("Starboard", restored.Name);
        // Selected is never written, so loading leaves the live value in place.
        Assert.Equal("live", restored.Selected);
        // Id 4 has no file, so the object keeps what it held.
        Assert.Equal("unsaved", other.Name);
    }

    [Fact]
    public async Task ApplySettingsError_IsRaisedForAFileThatCannotBeApplied_AndTheOthersStillLoad()
    {
        var crud = new JSONFileCRUD(folder);
        crud.Update(new ChannelSetting { Id = 2, Name = "kept" });
        Directory.CreateDirectory(Path.Combine(folder, typeof(ChannelSetting).FullName));
        // This writes a number where Name is a string, so this file cannot be deserialized into
        // ChannelSetting.
        File.WriteAllText(Path.Combine(folder, typeof(ChannelSetting).FullName, "1.json"), "{ \"Name\": 5 }");

        var broken = new ChannelSetting { Id = 1, Name = "default" };
        var good = new ChannelSetting { Id = 2 };
        var settings = new SettingsService();
        settings.Add(broken);
        settings.Add(good);
        var service = new TimedSettingsService(crud, settings, TimeSpan.FromHours(1));
        var errors = new List<string>();
        bool loaded = false;
        service.ApplySettingsError += (s, message) => errors.Add(message);
        service.SettingsLoaded += (s, e) => loaded = true;

        await service.LoadAsync();

        // Exactly one error is raised, and its message names the setting's type.
        Assert.Contains(nameof(ChannelSetting), Assert.Single(errors));
        Assert.Equal("default", broken.Name);
        Assert.Equal("kept", good.Name);
        Assert.True(loaded);
    }

    [Fact]
    public void AutoIncrementCRUD_HandsOutIdsInOrder_AndGoesOnAfterAReload()
    {
        var profiles = new AutoIncrementCRUD<ProfileRecord>(new JSONFileCRUD(folder));
        Assert.Equal(1, profiles.Create(new ProfileRecord { Name = "Normal Mode" }));
        var second = new ProfileRecord { Name = "Monochrome 1" };
        Assert.Equal(2, profiles.Create(second));
        // Create also writes the assigned id back into the record passed in.
        Assert.Equal(2, second.Id);

        var reloaded = new AutoIncrementCRUD<ProfileRecord>(new JSONFileCRUD(folder));
        // The reload finds the stored records in the order they were created.
        Assert.Equal(new[] { "Normal Mode", "Monochrome 1" }, reloaded.ReadAll().Select(p => p.Name));
        // The next id follows the highest stored id, 2, so it is 3.
        Assert.Equal(3, reloaded.Create(new ProfileRecord { Name = "High Noon" }));
        Assert.Equal("High Noon", reloaded.Read(3).Name);
    }

    public class ChannelSetting : ISetting, IId, IPrepareToSave
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Not saved; saved by name in its place, as DataTimeSourceVM does.
        /// </summary>
        [JsonIgnore]
        public string Selected { get; set; }

        public string SelectedName { get; set; }

        /// <summary>
        /// This runs before the object is written, so the JsonIgnore value is kept under another
        /// name.
        /// </summary>
        public void PrepareToSave() => SelectedName = Selected;
    }

    public class ProfileRecord
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }
    }
}

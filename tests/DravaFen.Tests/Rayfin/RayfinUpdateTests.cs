/*
 * Walks a ROM update through: the ROM service takes its latest version from a local store,
 * detection finds the camera and flags it when a newer ROM appears, a download fails while the
 * file is missing then succeeds, and the update pushes the ROM to the camera, which reports the
 * new version. Alone is held for the test's whole life and disposed last.
 */
using DravaFen.Features.Rayfin;
using DravaFen.Tests.Outputs;
using SoldeNia.WPF.Infrastructure.Settings;
using Stubs.Rayfin;
using Stubs.RomStore;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using SymeBex.Zeroconf;
using Xunit;

namespace DravaFen.Tests.Rayfin;

/// <summary>Runs with detection, which must not find other cameras while its own tests run.</summary>
[Collection(nameof(RayfinDetectionServiceTests))]
public sealed class RayfinUpdateTests : IDisposable
{
    private const string Latest = "SoldeNiaSoftwareUpdate/Rom/rayfin_2.10.0.rom";
    private readonly FileStream alone = RayfinDetectionServiceTests.Alone();
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly RomStore store = new();
    private readonly RayfinCameraDevice camera = new("SoldeNia Rayfin #4 v2.3");
    private RayfinDetectionService detection;

    public void Dispose()
    {
        detection.Cancel();
        camera.Dispose();
        store.Dispose();
        Directory.Delete(folder, true);
        alone.Dispose();
    }

    [Fact]
    public async Task ANewerROMIsFound_DownloadedOnceTheStoreHasIt_AndPushedToACameraThatRestartsWithIt()
    {
        // 300 000 bytes cycling through 0 to 255, so the size the camera reports can be compared
        // with Length.
        byte[] rom = Enumerable.Range(0, 300_000).Select(i => (byte)i).ToArray();
        // Only ROMs under the Rom prefix that Latest also uses count; the 9.0.0 file elsewhere
        // must not become latest.
        store.Put("SoldeNiaSoftwareUpdate/Rom/rayfin_2.9.1.rom", [1]);
        store.Put("Other/rayfin_9.0.0.rom", [1]);
        Directory.CreateDirectory(Path.Combine(folder, "Rom"));
        // A local copy, so the current version starts as 2.9.1.0.
        File.WriteAllBytes(Path.Combine(folder, "Rom", "rayfin_2.9.1.rom"), [1]);
        Config.S3Bucket = store.Address;
        var dispatcher = new InlineDispatcher();
        var roms = new RayfinRomService(null, dispatcher);
        detection = new RayfinDetectionService(new OnvifCameraFinder(), dispatcher, new RayfinRentalAssets(new FileInfo(Path.Combine(folder, "rentals")), null), roms, new OnvifCoreRTSPGrabber(), new RayfinZeroConfDetectionService(new ZeroConfDetector(), dispatcher));
        detection.Resume();
        var update = new RayfinUpdateVM(detection, roms, null);

        update.SetupUpdateStrategyAndInitialPath(new JSONFileCRUD(folder));
        await Wait.Until(() => roms.LatestVersion == "2.9.1.0" && detection.Cameras.Any());
        Assert.False(roms.IsUpdateAvailable || detection.Cameras[0].Camera.IsUpdateAvailable);
        store.Put(Latest, rom);
        await roms.FindLatestRomAsync(roms.RomDirectory);
        Assert.Equal((true, "2.9.1.0", "2.10.0.0"), (roms.IsUpdateAvailable, roms.CurrentVersion, roms.LatestVersion));
        Assert.True(detection.Cameras[0].Camera.IsUpdateAvailable);
        var cameraVM = new RayfinCameraControlVM(new RayfinCamera(camera.Name, camera.Address, roms.IsUpdateAvailable), new OnvifCoreRTSPGrabber());

        store.Delete(Latest);
        roms.DownloadRomCmd.Execute(null);
        // A failed download leaves the version unchanged and just the one ROM in the folder.
        await Wait.Until(() => roms.HasDownloadFailed);
        Assert.Equal(("2.9.1.0", 1), (roms.CurrentVersion, Directory.GetFiles(roms.RomDirectory.FullName).Length));
        store.Put(Latest, rom);
        roms.DownloadRomCmd.Execute(null);
        await Wait.Until(() => !roms.IsDownloading && roms.CurrentVersion == "2.10.0.0");
        Assert.Equal((100, false), (roms.DownloadProgress, roms.HasDownloadFailed));

        update.UpdateCmd.Execute(cameraVM);
        await Wait.Until(() => camera["RomVersion"] == "2.10.0.0");
        // The camera received the whole file, 300 000 bytes.
        Assert.Equal(rom.Length.ToString(), camera["UpdateRomSize"]);
        await Wait.Until(() => !update.IsCameraUpdating);
        // Once the update ends, the camera view model no longer offers one.
        Assert.False(cameraVM.Camera.IsUpdateAvailable);
    }
}

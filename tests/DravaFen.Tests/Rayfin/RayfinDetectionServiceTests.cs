using DravaFen.Features.Rayfin;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.WPF.Infrastructure.Licensing;
using SoldeNia.WPF.Shared.Dispatch;
using Stubs.Rayfin;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using SymeBex.Zeroconf;
using Xunit;

namespace DravaFen.Tests.Rayfin;

/// <summary>
/// Detection lists cameras by address, so no other camera stand-in of 127.0.0.1 may run beside these; nor may the
/// detection tests of another test run on this machine, whose probes and cameras reach these (Alone).
/// </summary>
[CollectionDefinition(nameof(RayfinDetectionServiceTests), DisableParallelization = true)]
[Collection(nameof(RayfinDetectionServiceTests))]
public sealed class RayfinDetectionServiceTests : IDisposable
{
    private readonly FileStream alone = Alone();
    private readonly string rentals = Path.GetTempFileName();
    private RayfinDetectionService detection;
    private RayfinCameraDevice camera;

    public void Dispose()
    {
        detection.Cancel();
        camera.Dispose();
        File.Delete(rentals);
        alone.Dispose();
    }

    /// <summary>Waits for the detection tests' lock of this machine, held until disposed.</summary>
    internal static FileStream Alone()
    {
        while (true)
        {
            try
            {
                return new FileStream(Path.Combine(Path.GetTempPath(), "DravaFen.Tests.Detection.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                Thread.Sleep(100);
            }
        }
    }

    [Fact]
    public async Task ACameraThatComesUpWhilePausedIsFoundByTheProbeOnceResumed()
    {
        File.WriteAllText(rentals, "[]");
        detection = Detect();
        // "Rayfin detection" restored unticked: no search at start.
        var settings = new GlobalSettingsVM { RayfinDetectionEnabled = false };
        _ = new RayfinInputSelectedService(new PriorityVideoService(settings, new SKUVM(new LicenseService(new Uri("http://127.0.0.1:9/"))), [], new Serial()), detection, settings);
        camera = new RayfinCameraDevice("SoldeNia Rayfin #31 v2.1");
        // Searching, the zero-conf search would have found it by now, in its second round.
        await Task.Delay(5000);
        Assert.Empty(detection.Cameras);
        Assert.Equal(0, camera.ProbesAnswered);

        settings.RayfinDetectionEnabled = true;
        await Wait.Until(() => detection.Cameras.Any(c => c.Camera.SerialNumber == "31"));
        Assert.Equal(1, camera.ProbesAnswered);
        Assert.False(detection.Cameras.Single().Camera.IsRentalAsset);
    }

    [Fact]
    public async Task ACameraOnTheRentalListIsMarked()
    {
        File.WriteAllText(rentals, "[\"31\"]");
        camera = new RayfinCameraDevice("SoldeNia Rayfin #31 v2.1");
        detection = Detect();
        detection.Resume();

        await Wait.Until(() => detection.Cameras.Any(c => c.Camera.SerialNumber == "31"));
        Assert.True(detection.Cameras.Single().Camera.IsRentalAsset);
    }

    private RayfinDetectionService Detect()
    {
        var dispatcher = new Serial();
        return new RayfinDetectionService(new OnvifCameraFinder(), dispatcher, new RayfinRentalAssets(new FileInfo(rentals), null), new RayfinRomService(null, dispatcher), new OnvifCoreRTSPGrabber(), new RayfinZeroConfDetectionService(new ZeroConfDetector(), dispatcher));
    }

    private sealed class Serial : IDispatcher
    {
        public void Invoke(Action action)
        {
            lock (this)
            {
                action();
            }
        }
    }
}

/*
 * Covers media on a camera device: stills saved topside with EXIF or kept on the camera, stills
 * and timed stills on two cameras at once, recording on the camera, file-name templates and GPS
 * forwarding. Each test builds its own services on the shared address, and Stills gives a picture
 * view model saving into the temporary folder, which Dispose deletes with its contents.
 */
using System.Globalization;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Services;
using DravaFen.Tests.Outputs;
using ExifLibrary;
using SixLabors.ImageSharp;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Shared.Stage;
using Stubs.Rayfin;
using Xunit;
using static DravaFen.Tests.Stills.StillsTests;
using ImageSharpTag = SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag;

namespace DravaFen.Tests.Rayfin;

public sealed class RayfinMediaTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly RayfinCameraDevice camera = new("SoldeNia Rayfin #8 v2.1", discoverable: false);
    private readonly RayfinIPService address = new();
    /// <summary>
    /// Shared EXIF source: tags set on it go into saved files and, through forwarding, onto the
    /// camera.
    /// </summary>
    private readonly ExifService exif = new(() => false, TimeSpan.FromMinutes(1));

    public RayfinMediaTests() => address.IPAddress = camera.Address;

    public void Dispose()
    {
        address.IPAddress = null;
        camera.Dispose();
        Directory.Delete(folder, true);
    }

    [Fact]
    public async Task StillsGoTopsideWithTheirEXIF_OrStayOnTheCameraWhereAsked_WhateverTheStorage_UntilTheCameraIsLost()
    {
        camera["StillDirectory"] = "Stills";
        exif.SetTag(ExifTag.GPSLatitude, 51.5);
        var link = new RestHelper(address);
        var files = new RayfinFileService(link);
        // Holds the topside and the camera-side still services; the storage service switches
        // between them.
        var pictures = new PictureSourceSelectionService([new RayfinStillService(link), new RayfinInternalStillService(link, exif)], null);
        var recording = new RecordingSelectionService(new SoldeNiaRecorder(1, [], null, null), null, null, new InlineDispatcher(), null);
        var storage = new RayfinStorageService(link, files, pictures, recording);
        var vm = Stills(pictures, new RayfinPathService(files), 1);
        // Each entry pairs the channel with the file path or camera-side name reported.
        var taken = new List<Tuple<int, string>>();
        vm.PictureTaken += (s, e) => taken.Add(e);
        await Wait.Until(() => files.StillDirectory == "Stills");

        // Argument true asks to keep the still on the camera: indexes 1 and 3 become camera names,
        // 0 and 2 files, the storage switch between them changing neither.
        await vm.TakePictureAsync(false);
        await vm.TakePictureAsync(true);
        storage.SetStorageCmd.Execute(true);
        await vm.TakePictureAsync(false);
        await vm.TakePictureAsync(true);

        // EXIF GPS latitude is a triple of degrees, minutes and seconds, so 51.5 has 51 as its
        // first value.
        Assert.Equal(51, Image.Identify(taken[0].Item2).Metadata.ExifProfile.GetValue(ImageSharpTag.GPSLatitude).Value[0].ToDouble());
        Assert.True(File.Exists(taken[2].Item2));
        Assert.Equal(["Stills/" + StageConstants.SF, "Stills/" + StageConstants.SF], new[] { taken[1].Item2, taken[3].Item2 });
        Assert.Equal((1, true), (taken[3].Item1, recording.UseRayfin));
        Assert.Equal(("2", "2"), (camera["StillsTaken"], camera["StillsKept"]));
        Assert.Contains("\"GPSLatitude\":51.5", camera["StillExif"]);
        // Losing the device must drop internal storage and put back the topside taker and topside
        // recording.
        camera.Dispose();
        await Wait.Until(() => !storage.IsInternal);
        Assert.Equal((nameof(RayfinStillService), false), (pictures.SelectedPictureTakerName, recording.UseRayfin));
    }

    [Fact]
    public async Task StillsAndTimedStillsOnTwoCamerasAtOnce()
    {
        using var second = new RayfinCameraDevice("SoldeNia Rayfin #9 v2.1", discoverable: false);
        // One link per device; each gets a picture view model on channel 1 or 2 and an RDI view
        // model.
        RestHelper[] links = [new(address), new(new RayfinIPService { IPAddress = second.Address })];
        var multi = new MultiRayfinStillVM(
            links.Select((link, i) => Stills(new RayfinStillService(link), null, i + 1)).ToList(),
            links.Select(link => new RDIVM(new RDIService(null, null, null, link), null, link, null)).ToList());
        var stills = new List<Tuple<int, string>>();
        multi.StillTakenOnChannel += (s, e) => { lock (stills) stills.Add(e); };
        bool done = false;
        // StillTaken is awaited as the end of the shot, after which both channels' results must be
        // there.
        multi.StillTaken += (s, e) => done = true;

        multi.TakePictureCmd.Execute(null);
        await Wait.Until(() => done);
        // Sorted, since the two channels may finish in either order.
        Assert.Equal([1, 2], stills.Select(s => s.Item1).Order());
        Assert.All(stills, s => Assert.True(File.Exists(s.Item2)));
        // One rate step before starting gives each camera an interval of 0.5.
        multi.MultiRDIRateUpCmd.Execute(null);
        multi.StartInternalRDICmd.Execute(null);
        await Wait.Until(() => camera["IsRDIing"] == "true" && second["IsRDIing"] == "true");
        Assert.Equal(("0.5", "0.5"), (camera["RDIInterval"], second["RDIInterval"]));
        multi.StopInternalRDICmd.Execute(null);
        await Wait.Until(() => camera["IsRDIing"] == "false" && second["IsRDIing"] == "false");
    }

    [Fact]
    public async Task TheCameraRecordsWithItsDurationUntilStoppedOrLost()
    {
        camera["Encoder"] = "Encoder 1";
        var recorder = new RayfinInternalRecorder(new RestHelper(address), [], new InlineDispatcher());
        // UseRayfin true sends StartCmd to the camera's recorder instead of the topside one.
        var selection = new RecordingSelectionService(new SoldeNiaRecorder(1, [], null, null), recorder, null, new InlineDispatcher(), null) { UseRayfin = true };

        selection.StartCmd.Execute(null);
        // A second of duration first, so the camera's stored duration can be checked against it
        // after stop.
        await Wait.Until(() => selection.RecordingState == RecordingStates.Recording && selection.RecordingDuration >= TimeSpan.FromSeconds(1));
        Assert.Equal("Encoder 1", recorder.Encoder);
        selection.StopCmd.Execute(null);
        await Wait.Until(() => selection.RecordingState == RecordingStates.Stopped);
        // Parsed invariantly because the device keeps decimals as strings with a dot, like 0.5
        // above.
        Assert.True(double.Parse(camera["RecordingDuration"], CultureInfo.InvariantCulture) >= 1);
        Assert.Equal("false", camera["IsRecording"]);

        // The second recording ends by losing the device, and the state must still return to
        // Stopped.
        selection.StartCmd.Execute(null);
        await Wait.Until(() => selection.RecordingState == RecordingStates.Recording);
        camera.Dispose();
        await Wait.Until(() => selection.RecordingState == RecordingStates.Stopped);
    }

    [Fact]
    public async Task FileNameTemplatesAreAppliedOnTheCameraAndReadBack_ButNotAnEmptyFileName()
    {
        var files = new RayfinService(address, new SubCUDPListener(0), RayfinServiceTests.DataInputs(), null).RayfinFileVM;
        Assert.Equal(StageConstants.RF, files.RecordingFilename);

        // A filename of only whitespace disables Apply.
        files.StillFilename = " ";
        Assert.False(files.ApplyCmd.CanExecute(null));
        (files.StillDirectory, files.StillFilename) = ("Dive", "${ss}");
        files.ApplyCmd.Execute(null);
        await Wait.Until(() => camera["StillFilename"] == "${ss}");
        // Apply also writes the RecordingDirectory the view model held, the RD constant.
        Assert.Equal(("Dive", StageConstants.RD), (camera["StillDirectory"], camera["RecordingDirectory"]));
        // A camera-side change shows only after UpdateCmd.
        camera["RecordingDirectory"] = "Video";
        files.UpdateCmd.Execute(null);
        await Wait.Until(() => files.RecordingDirectory == "Video");
        camera.Dispose();
        // Asked again while lost: a read begun before, still under way, would end after the first ask.
        await Wait.Until(() =>
        {
            files.UpdateCmd.Execute(null);
            return files.IsRefreshRequired;
        });
    }

    [Fact]
    public async Task TheGPSPositionIsForwardedToTheCamera()
    {
        // Not kept in a variable; tags set on exif afterwards must still reach the camera.
        _ = new ExifForwardingService(exif, new RayfinService(address, new SubCUDPListener(0), RayfinServiceTests.DataInputs(), null));
        exif.SetTag(ExifTag.GPSLatitude, 51.5);
        exif.SetTag(ExifTag.GPSLatitudeRef, "N");
        exif.SetTag(ExifTag.GPSLongitude, -2.25);
        exif.SetTag(ExifTag.GPSLongitudeRef, "W");

        // The last tag set is awaited, after which the others are asserted directly.
        await Wait.Until(() => camera["GPSLongitudeRef"] == "W");
        Assert.Equal(("51.5", "N", "-2.25"), (camera["GPSLatitude"], camera["GPSLatitudeRef"], camera["GPSLongitude"]));
    }

    private PictureTakingVM Stills(IAsyncPictureTaker taker, RayfinPathService rayfinPath, int channel)
    {
        // Every still lands in the test folder named by ${id}_${fff}.jpg, with the channel given
        // to both the parsing and the path service.
        var paths = new PathService(new PathParsingService(channel, "still", () => "Cam", new Clock(() => DateTimeOffset.Now), null, null), channel) { PathTemplate = Path.Combine(folder, "${id}_${fff}.jpg") };
        return new PictureTakingVM(taker, new PictureSavingService(exif, new Clock(() => DateTimeOffset.Now)), paths, rayfinPath, null, null);
    }
}

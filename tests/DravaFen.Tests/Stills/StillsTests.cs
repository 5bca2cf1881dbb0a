using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Stills;
using DravaFen.Services;
using DravaFen.Tests.Rayfin;
using ExifLibrary;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.TimeSource;
using SymeBex.FenreRia.Interfaces;
using Xunit;
using ImageSharpTag = SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag;

namespace DravaFen.Tests.Stills;

public sealed class StillsTests : IDisposable
{
    private static readonly DateTimeOffset Noon = new(2024, 5, 6, 14, 3, 7, 250, TimeSpan.Zero);
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public async Task AFramegrab_IsSavedUnderTheTemplatedPath_WithTheEXIFTagsThatHaveNotExpired()
    {
        var pathService = new PathService(new PathParsingService(2, "still", () => "Port", new Clock(() => Noon), new DefinedDataRepo(), null), 2);
        var picturePath = new PicturePathVM(pathService) { BaseDirectory = new DirectoryInfo(folder), DirectoryTemplate = "${yyyy}${MM}${dd}/${channelname}" };
        var exif = new ExifService(() => true, TimeSpan.FromSeconds(2));
        await new Picture().TakeFramegrabAsync();
        exif.SetTag(ExifTag.GPSLongitude, 2.25);
        await Task.Delay(2100);
        exif.SetTag(ExifTag.GPSLatitude, 51.5);
        exif.SetTag(ExifTag.GPSLatitudeRef, "N");
        var vm = new PictureTakingVM(null, new PictureSavingService(exif, new Clock(() => Noon)), pathService, null, null, null);
        string grabbed = null;
        PictureSavedEventArgs saved = null;
        vm.FramegrabTaken += (s, path) => grabbed = path;
        vm.PictureSaved += (s, e) => saved = e;

        await vm.TakeFramegrabAsync(new Picture());

        string expected = Path.Combine(folder, "20240506", "Port", "140307_250.jpg");
        Assert.Equal(expected, grabbed);
        Assert.Equal((expected, 2), (saved.SavedFile.FullName, saved.ChannelNumber));
        var profile = Image.Identify(expected).Metadata.ExifProfile;
        Assert.Equal("2024:05:06 14:03:07", profile.GetValue(ImageSharpTag.DateTimeOriginal).Value);
        Assert.Equal(51, profile.GetValue(ImageSharpTag.GPSLatitude).Value[0].ToDouble());
        Assert.Equal("N", profile.GetValue(ImageSharpTag.GPSLatitudeRef).Value);
        Assert.Equal((ushort)1, profile.GetValue(ImageSharpTag.Flash).Value);
        Assert.Null(profile.GetValue(ImageSharpTag.GPSLongitude));
        Assert.Equal("png", new InspectionFramegrabService(new PicturePathVM(pathService) { FileType = SoldeNia.Core.Enums.ImageFileTypes.PNG }, vm).GetFileExtension());
    }

    [Fact]
    public void APathTemplate_FillsEachOfItsFields()
    {
        var repo = new DefinedDataRepo();
        repo.Data["Depth"] = "112.5";
        var project = new ProjectContext();
        project.Open("Pipeline A", null);
        var parsing = new PathParsingService(4, "video", () => "Starboard", new Clock(() => Noon), repo, project);

        Assert.Equal("2024-05-06_14.03.07.250_Starboard_4_video_Pipeline A_112.5_6",
            parsing.Parse("${yyyy}-${MM}-${dd}_${HH}.${mm}.${ss}.${fff}_${channelname}_${id}_${type}_${project}_${Depth}_${d}"));
    }

    [Fact]
    public async Task ThePictureFolderTemplatesAndSource_AreSavedAndRestored()
    {
        var crud = new SoldeNia.WPF.Infrastructure.Settings.JSONFileCRUD(folder);
        crud.Update(new PicturePathVM { Id = 3, BaseDirectory = new DirectoryInfo(folder), FilenameTemplate = "${ss}" });
        var pathService = new PathService(new PathParsingService(3, "still", () => "Cam", new Clock(() => Noon), null, null), 3);
        SoldeNia.WPF.Shared.Abstractions.ISetting restored = new PicturePathVM(pathService) { Id = 3 };

        await restored.ApplySettingsAsync(crud.Read(typeof(PicturePathVM), 3));
        crud.Update(new PictureSourceSelectionService([new RayfinStillService(null)], null) { Id = 3 });
        var source = new PictureSourceSelectionService([new FrameGrabService(), new RayfinStillService(null)], null) { Id = 3 };
        await ((SoldeNia.WPF.Shared.Abstractions.ISetting)source).ApplySettingsAsync(crud.Read(typeof(PictureSourceSelectionService), 3));

        Assert.Equal(Path.Combine(folder, "07.jpg"), pathService.GetPath());
        Assert.IsType<RayfinStillService>(source.SelectedPictureTaker);
    }

    [Fact]
    public async Task RDI_TakesStillsAtItsRate_UntilStopped()
    {
        var pathService = new PathService(new PathParsingService(1, "still", () => "Cam", new Clock(() => DateTimeOffset.Now), null, null), 1);
        new PicturePathVM(pathService) { BaseDirectory = new DirectoryInfo(folder), FilenameTemplate = "${HHmmssfffffff}" };
        var taker = new Picture();
        var service = new RDIService(taker, new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(1)), new Clock(() => DateTimeOffset.Now)), pathService, null);
        var vm = new RDIVM(service, pathService, null, null);
        var taken = new List<Tuple<int, string>>();
        vm.RDITaken += (s, e) => { lock (taken) taken.Add(e); };

        var clock = System.Diagnostics.Stopwatch.StartNew();
        vm.StartRDICmd.Execute(null);
        // At a fresh start the rate shown is the one the stills are taken at.
        Assert.Equal((true, vm.RDIRate), (vm.IsRDIing, service.RDIRate));
        await Wait.Until(() => taken.Count >= 3);
        // Three stills a second apart take two seconds at least.
        Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(1.95), $"{clock.Elapsed}");
        vm.StopRDICmd.Execute(null);
        int count = taken.Count;
        await Task.Delay(1200);

        // At most the still that was being taken as it stopped comes after.
        Assert.InRange(taken.Count, count, count + 1);
        Assert.False(vm.IsRDIing);
        Assert.All(taken, t => Assert.True(t.Item1 == 1 && File.Exists(t.Item2)));
    }

    [Fact]
    public void RDIRateCommands_FollowTheSetRate_NotTheMeasuredOne()
    {
        var vm = new RDIVM(new RDIService(null, null, null, null), null, null, null) { RDIRate = 5 };

        Assert.True(vm.RDIRateUpCmd.CanExecute(null));
        vm.RDIRateUpCmd.Execute(null);
        Assert.Equal(4.5, vm.RDIRate);
        vm.RDIRate = 10;
        Assert.False(vm.RDIRateDownCmd.CanExecute(null));
        vm.RDIRate = 0.5;
        Assert.False(vm.RDIRateUpCmd.CanExecute(null));
    }

    internal sealed class Clock(Func<DateTimeOffset> now) : ITimeSourceService
    {
        public DateTimeOffset Now() => now();
    }

    /// <summary>Hands out a small PNG picture, as a preview or a picture taker would.</summary>
    internal sealed class Picture : IFramegrabbable, IAsyncPictureTaker
    {
        public Task<byte[]> TakeFramegrabAsync()
        {
            using var image = new Image<Rgba32>(4, 4);
            using var stream = new MemoryStream();
            image.SaveAsPng(stream);
            return Task.FromResult(stream.ToArray());
        }

        public Task<byte[]> TakePictureAsync() => TakeFramegrabAsync();
    }
}

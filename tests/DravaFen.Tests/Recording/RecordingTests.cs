/*
 * Tests the topside recorder, recording selection, the command-word interpreter and the media
 * capture wizard against a fixed clock. Now starts at 14:00:00 and each call adds one second, so
 * names built from ${HH}${mm}${ss} follow from how many times the clock has been read. Recorder
 * and Stills build their services on that clock, Input offers an always started 1280 by 720
 * preview, and Inline runs dispatched work at once or drops it.
 */
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.MediaCaptureWizard;
using DravaFen.Services;
using DravaFen.Tests.Rayfin;
using MPLATFORMLib;
using SoldeNia.WPF.Features.Recording;
using SoldeNia.WPF.Shared.Dispatch;
using SymeBex.DVR.Models;
using SymeBex.FenreRia.Interfaces;
using Xunit;
using static DravaFen.Tests.Stills.StillsTests;

namespace DravaFen.Tests.Recording;

public sealed class RecordingTests : IDisposable
{
    /// <summary>
    /// A unique folder per test; Dispose ignores an IOException from files still held open.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Advanced only through Interlocked, so concurrent clock reads never share a second.
    /// </summary>
    private int tick;

    public void Dispose()
    {
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public void ARecording_StartsSplitsAndStops_UnderItsTemplatedName()
    {
        var recorder = Recorder("Port");
        recorder.DirectoryTemplate = "${yyyy}/${channelname}";
        recorder.FilenameTemplate = "${HH}${mm}${ss}";
        var completed = new List<string>();
        string split = null;
        recorder.FileCompleted += (s, path) => completed.Add(path);
        recorder.FileSplit += (s, path) => split = path;

        recorder.StartRecording();
        // Start names the file with 14:00:02, the second clock reading, and the split's file
        // carries 14:00:05.
        string first = Path.Combine(folder, "2024", "Port", "140002.mp4");
        Assert.Equal((true, RecordingStates.Recording, first), (recorder.IsRecording, recorder.RecordingState, recorder.Path));
        recorder.Split();
        string second = Path.Combine(folder, "2024", "Port", "140005.mp4");
        recorder.StopRecording();

        // The split reports the new file; the first completes at the split and the second at stop,
        // and GetFilename still names the last.
        Assert.Equal(second, split);
        Assert.Equal([first, second], completed);
        Assert.True(File.Exists(first) && File.Exists(second));
        Assert.Equal(("140005.mp4", false, RecordingStates.Stopped), (recorder.GetFilename(), recorder.IsRecording, recorder.RecordingState));
    }

    [Fact]
    public void RecordingSelection_StartsTheTopsideRecorderInTheRecordingDirectory_AndStopsItWithNoProjectOpen()
    {
        var recorder = Recorder("Cam");
        var videoLogging = new InspectionVideoLoggingService(new GridPathSourceService(), new SoldeNia.WPF.Shared.Projects.ProjectContext());
        // Video logging runs on an empty project context; stopping must still end in Stopped.
        recorder.VideoCompleted += (s, info) => _ = videoLogging.LogVideoAsync(info);
        // Recordings go under folder/rec, and dispatched work runs at once.
        var selection = new RecordingSelectionService(recorder, null, () => new DirectoryInfo(Path.Combine(folder, "rec")), new Inline(), null);

        selection.StartCmd.Execute(null);
        Assert.Equal(RecordingStates.Recording, selection.RecordingState);
        Assert.StartsWith(Path.Combine(folder, "rec"), recorder.Path);
        selection.StopCmd.Execute(null);
        Assert.Equal((RecordingStates.Stopped, false), (selection.RecordingState, recorder.IsRecording));
    }

    [Fact]
    public async Task EachCommandWord_ReachesTheStillsOrTheRecorders()
    {
        var (vm, _) = Stills();
        var recorder = Recorder("Main");
        var parsing = new PathParsingService(1, "video", () => "Anomaly", new Clock(Now), null, null);
        var anomaly = new SoldeNiaRecorder(1, [new Input()], parsing, parsing);
        // Words go to the stills view model, the main recorder or the anomaly recorder.
        var coabis = new CoabisInterpretation(vm, recorder, anomaly);
        var saved = new List<string>();
        vm.PictureSaved += (s, e) => { lock (saved) saved.Add(e.SavedFile.FullName); };

        // An unknown word returns null.
        Assert.Null(await coabis.InterpretAsync("hello"));
        await coabis.InterpretAsync($"set store_path {folder}/stills");
        await coabis.InterpretAsync("set store_prefix dive_");
        // Both still and take_still take a picture, hence two saved files.
        await coabis.InterpretAsync("still");
        await coabis.InterpretAsync("take_still");
        Assert.Equal(2, saved.Count);
        // Starting replies record and stopping replies stop, whichever word form is used.
        Assert.Equal("record", await coabis.InterpretAsync("record"));
        Assert.Equal("stop", await coabis.InterpretAsync("record stop"));
        await coabis.InterpretAsync("start_recording");
        Assert.Equal("stop", await coabis.InterpretAsync("stop_recording"));
        File.WriteAllText(Path.Combine(folder, "file"), "");
        // A path through an existing file can't be created, so record fails and nothing records.
        await coabis.InterpretAsync($"set recording_path {folder}/file/dive");
        Assert.NotEqual("record", await coabis.InterpretAsync("record"));
        Assert.False(recorder.IsRecording);
        await coabis.InterpretAsync($"set store_path {folder}/file");
        Assert.NotEqual("stop", await coabis.InterpretAsync("still")); // a still that can't be saved answers why
        await coabis.InterpretAsync($"set recording_path {folder}/dive");
        await coabis.InterpretAsync("set recording_prefix run_");
        // get returns the path as it was set, forward slashes kept.
        Assert.Equal($"{folder}/dive", await coabis.InterpretAsync("get recording_path"));
        await coabis.InterpretAsync("clipstart");
        // clipstatus reports the main recorder's state.
        Assert.Equal("record", await coabis.InterpretAsync("clipstatus"));
        await coabis.InterpretAsync("clipstop");
        Assert.Equal("stop", await coabis.InterpretAsync("clipstatus"));
        // The anomaly recorder records after anom open and names its file under folder/dive.
        Assert.Equal("stop open", await coabis.InterpretAsync("anom open"));
        Assert.True(anomaly.IsRecording);
        await coabis.InterpretAsync("anom close");
        Assert.StartsWith(Path.Combine(folder, "dive"), anomaly.Path);

        Assert.Equal(("close", false), (coabis.AnomalyStatus, anomaly.IsRecording));
        // The prefix run_ goes before the full timestamp template.
        Assert.Equal("run_${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}", recorder.FilenameTemplate);
        // Stills are saved under folder/stills, named with the prefix dive_ and the year.
        Assert.All(saved, path => Assert.StartsWith(Path.Combine(folder, "stills", "dive_2024"), path));
    }

    [Fact]
    public async Task TheWizard_ShowsTheLatestPictureAndRecording()
    {
        var (vm, picturePath) = Stills();
        var recorder = Recorder("Cam");
        // RDI pictures go through the stills' path service, so they become the wizard's latest.
        var rdi = new RDIVM(new RDIService(new Picture(), new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(1)), new Clock(Now)), vm.PicturePathService, null), vm.PicturePathService, null, null);
        // Dispatched work is dropped here, yet the wizard must still update its fields.
        var wizard = new MediaCaptureService(null, picturePath, vm, null, rdi, null, new SoldeNiaRecorderVM(recorder, null, null), new Inline(run: false), null);

        wizard.LaunchWizard();
        await vm.TakePictureAsync(false);
        Assert.True(wizard.ShowMediaCaptureWizard);
        // The first clock reading, 14:00:01 with 000 milliseconds, names the first picture.
        Assert.Equal(Path.Combine(folder, "140001_000.jpg"), wizard.LatestPictureFile);
        rdi.StartRDICmd.Execute(null);
        // Waits until a timed picture replaces it.
        await Wait.Until(() => wizard.LatestPictureFile != Path.Combine(folder, "140001_000.jpg"));
        rdi.StopRDICmd.Execute(null);
        Assert.True(File.Exists(wizard.LatestPictureFile));
        recorder.StartRecording();
        recorder.StopRecording();
        // Recording ends with the wizard showing the recorder's path and file name.
        Assert.Equal((recorder.Path, recorder.GetFilename()), (wizard.LatestRecordingFile, wizard.MediaFilename));
    }

    private (PictureTakingVM, PicturePathVM) Stills()
    {
        // One path service serves both returned view models, saving under folder on the fixed
        // clock.
        var pathService = new PathService(new PathParsingService(1, "still", () => "Cam", new Clock(Now), null, null), 1);
        var picturePath = new PicturePathVM(pathService) { BaseDirectory = new DirectoryInfo(folder) };
        var saver = new PictureSavingService(new ExifService(() => false, TimeSpan.FromSeconds(1)), new Clock(Now));
        return (new PictureTakingVM(new Picture(), saver, pathService, null, null, null), picturePath);
    }

    private SoldeNiaRecorder Recorder(string channel)
    {
        var parsing = new PathParsingService(1, "video", () => channel, new Clock(Now), null, null);
        // The templates are resolved under this directory.
        return new SoldeNiaRecorder(1, [new Input()], parsing, parsing) { Directory = new DirectoryInfo(folder) };
    }

    /// <summary>Each reading one second later than the one before.</summary>
    private DateTimeOffset Now() => new DateTimeOffset(2024, 5, 6, 14, 0, 0, TimeSpan.Zero).AddSeconds(Interlocked.Increment(ref tick));

    /// <summary>
    /// Always started, 1280 by 720, with an MLiveClass object; IsStartedChanged is never raised.
    /// </summary>
    internal sealed class Input : IPreviewInput
    {
        private readonly MLiveClass live = new();

        public event EventHandler<bool?> IsStartedChanged;

        public bool? IsStarted => true;

        public IMObject GetMObject() => live;

        public System.Drawing.Size GetResolution() => new(1280, 720);
    }

    /// <summary>Runs the work at once, or not at all where the work would reach WPF.</summary>
    internal sealed class Inline(bool run = true) : IDispatcher
    {
        public void Invoke(Action action)
        {
            if (run) action();
        }
    }
}

/*
 * Tests that SoldeNiaRecorder and AudioRecordingService together write an audio file next to each
 * recording, but only when the service's IsEnabled switch is on. A fixed clock makes the path
 * parsing deterministic, and recordings go to a per-instance temporary folder that Dispose
 * removes.
 */
using DravaFen.Features.AudioInput;
using DravaFen.Features.Recording;
using DravaFen.Services;
using SymeBex.FenreRia.Models;
using Xunit;
using static DravaFen.Tests.Stills.StillsTests;

namespace DravaFen.Tests.Inputs;

public sealed class AudioRecordingTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "DravaFen.Tests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public void WithTheAudioFileSwitchOn_EachFileTheRecorderStartsGetsItsAudioFileBesideIt()
    {
        // A fixed time, so paths parsed from the clock are the same on every run.
        var clock = new Clock(() => new DateTimeOffset(2024, 5, 6, 14, 0, 0, TimeSpan.Zero));
        var parsing = new PathParsingService(1, "video", () => "Port", clock, null, null);
        var recorder = new SoldeNiaRecorder(1, [new MPLink()], parsing, parsing) { Directory = new DirectoryInfo(folder) };
        // The service watches the recorder and starts its audio file whenever a recording starts.
        var audio = new AudioRecordingService(new AudioInputVM(new FenreRiaSource()).SelectedAudioInput, recorder, clock);

        recorder.StartRecording();
        recorder.StopRecording();
        // With the switch off, the recording gets no audio file.
        Assert.Null(audio.AudioFile);

        // The Inputs panel's switch, bound to the priority video's AudioRecordingService.IsEnabled.
        audio.IsEnabled = true;
        recorder.StartRecording();
        recorder.StopRecording();

        // The audio path is the recording's path without its extension plus "_audio1.wav", in the
        // same folder.
        Assert.Equal(Path.ChangeExtension(recorder.Path, null) + "_audio1.wav", audio.AudioFile);
        Assert.True(File.Exists(audio.AudioFile));
    }
}

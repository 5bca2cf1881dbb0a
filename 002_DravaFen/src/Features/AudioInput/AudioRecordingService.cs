/*
 * Writes an audio file alongside each video file the recorder starts, while enabled. On
 * FileStarted it closes any open writer and, if enabled, opens a new WAV writer on the live input
 * with the split number in the file name. On RecordingStopped it closes the writer and resets the
 * count. The settings store's copy, built by the private constructor, has no input or recorder and
 * hooks no events.
 */
using GalaSoft.MvvmLight;
using MPLATFORMLib;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.Recording;
using DravaFen.Services;
using System.IO;
using System.Reflection;

namespace DravaFen.Features.AudioInput
{
    [Obfuscation(Exclude = true)]
    public class AudioRecordingService : ObservableObject , ISetting, IId
    {
        private readonly MLiveClass audioInput;
        private readonly DravaFen.Features.Recording.SoldeNiaRecorder recorder;
        private readonly ITimeSourceService timeSource;
        private MWriterClass audioWriter;
        private bool isEnabled;
        private int splitNumber;

        [PrimaryKey]
        public int Id { get; set; }
        public bool IsEnabled { get => isEnabled; set => Set(ref isEnabled, value); }

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        private AudioRecordingService()
        {
        }

        /// <summary>
        /// Follows the recorder: each file it starts gets its audio file beside it, until it stops.
        /// </summary>
        public AudioRecordingService(MLiveClass audioInput, DravaFen.Features.Recording.SoldeNiaRecorder recorder, ITimeSourceService timeSource)
        {
            this.audioInput = audioInput;
            this.recorder = recorder;
            this.timeSource = timeSource;
            recorder.FileStarted += (s, videoFile) => Start(videoFile);
            recorder.RecordingStopped += (s, e) => Stop();
        }

        /// <summary>
        /// The audio file of the recording's current split, named after its video file.
        /// </summary>
        public string AudioFile { get; private set; }

        private void Start(string videoFile)
        {
            // Closing first ends the previous split's audio file. It also means that turning
            // IsEnabled off stops the audio at the next file the recorder starts.
            StopWriter();
            if (!isEnabled) return;
            // Counts only the splits that got audio. For example, run.mp4 as the first split gives
            // run_audio1.wav, and the next split gives run_audio2.wav.
            splitNumber++;
            AudioFile = $"{Path.ChangeExtension(videoFile, null)}_audio{splitNumber}.wav";
            audioWriter = new MWriterClass { URI = AudioFile };
            audioWriter.ObjectStart(audioInput);
        }

        private void Stop()
        {
            StopWriter();
            // Reset so that the next recording numbers its audio files from 1 again.
            splitNumber = 0;
        }

        private void StopWriter()
        {
            // Null-safe, so stopping with no writer open, or stopping twice, does nothing.
            audioWriter?.ObjectClose();
            audioWriter = null;
        }
    }
}

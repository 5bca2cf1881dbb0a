/*
 * Records an audio input to its own WAV file during an inspection, but only when the separate-file
 * choice is on at the moment Start runs. Start builds the file name from the time source's current
 * time and opens a writer on the input. Stop closes that writer and clears it, so calling Stop
 * before any Start, or twice, does nothing. The toggle command only sets the choice; the choice is
 * read at the next Start.
 */
using CommunityToolkit.Mvvm.Input;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SoldeNia.WPF.Shared.TimeSource;
using System.IO;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Inspector
{
    public class InspectorAudioService
    {
        private readonly SoldeNia.WPF.Shared.TimeSource.ITimeSourceService timeSource;
        /// <summary>
        /// Null until Start opens a file, and null again after Stop.
        /// </summary>
        private MPLATFORMLib.MWriterClass audioWriter;
        private GalaSoft.MvvmLight.CommandWpf.RelayCommand<bool> toggleSaveCmd;

        public InspectorAudioService(SoldeNia.WPF.Shared.TimeSource.ITimeSourceService timeSource, MPLATFORMLib.MFileClass audioInput)
        {
            this.timeSource = timeSource;
            AudioInput = audioInput;
            ToggleSaveCmd = toggleSaveCmd = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<bool>(SetSaveAsSeparateFile);
        }

        public bool SaveAsSeparateFile { get; set; }
        /// <summary>
        /// Set only when Start opens a file, and still holds the last path after Stop.
        /// </summary>
        public string Path { get; private set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public GalaSoft.MvvmLight.CommandWpf.RelayCommand<bool> ToggleSaveCmd { get; }
        public MPLATFORMLib.MFileClass AudioInput { get; }

        private void SetSaveAsSeparateFile(bool value)
        {
            SaveAsSeparateFile = value;
        }

        /// <summary>
        /// Writes the audio input to its own file in the directory, named after the time source's
        /// time, when the setting asks for a separate file.
        /// </summary>
        public void Start(string directory)
        {
            if (!SaveAsSeparateFile)
            {
                return;
            }
            // The name carries whole seconds only, so two Starts within the same second in one
            // directory produce the same path.
            Path = System.IO.Path.Combine(directory, $"Audio_{timeSource.Now():yyyyMMdd_HHmmss}.wav");
            audioWriter = new MPLATFORMLib.MWriterClass { URI = Path };
            audioWriter.ObjectStart(AudioInput);
        }

        public void Stop()
        {
            audioWriter?.ObjectClose();
            audioWriter = null;
        }
    }
}

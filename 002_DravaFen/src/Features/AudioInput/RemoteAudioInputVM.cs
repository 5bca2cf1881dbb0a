using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MPLATFORMLib;
using DravaFen.Features.Recording;
using DravaFen.ViewModels;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.AudioInput
{
    /// <summary>
    /// Plays audio from a file source that the open command selects.
    /// </summary>
    public class RemoteAudioInputVM
    {
        private RelayCommand openCmd;
        public RelayCommand OpenCmd => openCmd ??= new RelayCommand(() =>
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Audio|*.wav;*.mp3;*.aac;*.m4a;*.flac|All files|*.*" };
            if (dialog.ShowDialog() == true) Open(dialog.FileName);
        });

        /// <summary>
        /// Plays the file as the audio source, in place of the one before.
        /// </summary>
        public void Open(string file)
        {
            AudioInput?.ObjectClose();
            AudioInput = new MFileClass();
            AudioInput.FileNameSet(file, string.Empty);
            AudioInput.FilePlayStart();
            IsStarted = true;
        }
        /// <summary>
        /// File source for the audio; it stays null until a file is opened.
        /// </summary>
        public MFileClass AudioInput { get; private set; }
        public bool IsStarted { get; private set; }
    }
}

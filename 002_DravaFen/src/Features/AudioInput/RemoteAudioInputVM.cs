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
        private readonly MPLink link;
        private RelayCommand openCmd;
        public RelayCommand OpenCmd => openCmd ??= new RelayCommand(() =>
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Audio|*.wav;*.mp3;*.aac;*.m4a;*.flac|All files|*.*" };
            if (dialog.ShowDialog() == true) _ = OpenAsync(dialog.FileName);
        });

        /// <summary>
        /// The link that the inspection's audio file records and the API's audio routes set.
        /// </summary>
        public RemoteAudioInputVM(MPLink link)
        {
            this.link = link;
        }

        /// <summary>
        /// Plays the file on the link, in place of the one before.
        /// </summary>
        public async Task OpenAsync(string file)
        {
            if (link.IsStarted == true) await link.StopAsync();
            await link.StartAsync(file);
            AudioInput = link;
            IsStarted = true;
        }
        /// <summary>
        /// File source for the audio; it stays null until a file is opened.
        /// </summary>
        public MFileClass AudioInput { get; private set; }
        public bool IsStarted { get; private set; }
    }
}

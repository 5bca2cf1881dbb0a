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
        public RelayCommand OpenCmd { get; }
        /// <summary>
        /// File source for the audio; it stays null until a file is opened.
        /// </summary>
        public MFileClass AudioInput { get; }
        public bool IsStarted { get; }
    }
}

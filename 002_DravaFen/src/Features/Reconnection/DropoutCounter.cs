using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Reconnection
{
    /// <summary>
    /// Counts dropouts of one WebRTC input; the count is kept only in memory.
    /// </summary>
    public class DropoutCounter : ObservableObject
    {
        private readonly FenreRiaWebRTCInput input;

        private RelayCommand dropoutCmd;

        private int dropouts;

        public int Dropouts => dropouts;

        /// <summary>
        /// Sets the count back to zero only, leaving the input untouched.
        /// </summary>
        private void ResetDropoutCount()
        {
            dropouts = 0;
        }

        public RelayCommand ResetDropoutCmd { get; }
    }
}

/*
 * Counts how often a WebRTC input raises Disconnected and lets the view reset that count. The
 * constructor subscribes to the event. Each event adds one and raises Dropouts, and
 * ResetDropoutCmd sets the count back to zero and raises it again.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Reconnection
{
    public class DropoutCounter : ObservableObject
    {
        private readonly FenreRiaWebRTCInput input;

        private RelayCommand resetDropoutCmd;

        private int dropouts;

        public int Dropouts => dropouts;

        public DropoutCounter(FenreRiaWebRTCInput input)
        {
            this.input = input;
            input.Disconnected += (s, e) =>
            {
                dropouts++;
                RaisePropertyChanged(nameof(Dropouts));
            };
        }

        private void ResetDropoutCount()
        {
            dropouts = 0;
            RaisePropertyChanged(nameof(Dropouts));
        }

        public RelayCommand ResetDropoutCmd => resetDropoutCmd ??= new RelayCommand(ResetDropoutCount);
    }
}

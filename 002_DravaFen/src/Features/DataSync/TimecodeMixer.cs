using GalaSoft.MvvmLight;
using MLCHARGENLib;
using MPLATFORMLib;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.Features.ClientIO;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.DataSync
{
    public partial class TimecodeMixer : IMixer
    {
        private readonly CoMLCharGenClass chargen;
        private readonly MMixerClass mixer;
        private readonly ITimeSourceService timeSource;
        private Timer encodeTimer;
        private bool overlayAdded;

        public IMPlugins Mixer => mixer;

        /// <summary>
        /// Unlike DataMixer, this encodes straight from the timer callback instead of setting a
        /// flag.
        /// </summary>
        private void EncodeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            EmbedData();
        }

        public void SetFrequency(int value)
        {
            throw new NotImplementedException("gap: issue 16");
        }

        public void AddOverlay()
        {
            throw new NotImplementedException("gap: issue 16");
        }

        public void Close()
        {
            throw new NotImplementedException("gap: issue 16");
        }

        private void EmbedData()
        {
            throw new NotImplementedException("gap: issue 16");
        }
    }
}

using GalaSoft.MvvmLight;
using MLCHARGENLib;
using MPLATFORMLib;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.Features.ClientIO;
using System.Timers;
using DravaFen.Features.TimeCode;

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
    }
}

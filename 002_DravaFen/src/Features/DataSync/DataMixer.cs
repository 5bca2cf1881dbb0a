using SoldeNia.WPF.Shared.Unsorted;
using GalaSoft.MvvmLight;
using MLCHARGENLib;
using MPLATFORMLib;
using QRCoder;
using DravaFen.Features.ClientIO;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.DataSync
{
    public class DataMixer : IMixer
    {
        private const string DefaultData = "No Data";
        private const int MaxDataLength = 300;
        private const int QrCodeSize = 480;
        private readonly DataRelayService dataOutput;
        private readonly MMixerClass mixer;
        private readonly CoMLCharGenClass qrCodeOverlay;
        private readonly QRCodeGenerator qrGenerator;
        private bool encodeFlag;
        private Timer encodeTimer;
        private bool overlayAdded;
        private string qrId;

        public IMPlugins Mixer => mixer;

        /// <summary>
        /// The timer only raises the flag; the encoding itself is left to whatever code reads
        /// encodeFlag.
        /// </summary>
        private void EncodeTimer_Elapsed(object sender, ElapsedEventArgs __)
        {
            encodeFlag = true;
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
    }
}

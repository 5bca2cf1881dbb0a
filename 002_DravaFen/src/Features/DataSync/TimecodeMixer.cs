/*
 * Overlays the time source's current time as text on a video source. AddOverlay draws it once,
 * adds the character generator plugin and starts a timer that redraws it on every tick. Close
 * stops the timer, removes the plugin and closes the mixer.
 */
using GalaSoft.MvvmLight;
using MLCHARGENLib;
using MPLATFORMLib;
using SoldeNia.WPF.Shared.TimeSource;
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

        private string timecodeId;

        /// <summary>
        /// Mixes the source with the time source's time, redrawn at the chosen frequency.
        /// </summary>
        public TimecodeMixer(ITimeSourceService timeSource, object source)
        {
            this.timeSource = timeSource;
            mixer = new MMixerClass();
            chargen = new CoMLCharGenClass();
            encodeTimer = new Timer(1000);
            encodeTimer.Elapsed += EncodeTimer_Elapsed;
            mixer.ObjectStart(source);
        }

        public IMPlugins Mixer => mixer;

        public void SetFrequency(int value)
        {
            // The value is redraws per second: 25 gives a 40 ms interval.
            encodeTimer.Interval = 1000.0 / value;
        }

        public void AddOverlay()
        {
            // A second call does nothing while the overlay is on.
            if (overlayAdded) return;
            EmbedData();
            mixer.PluginsAdd(chargen, 0);
            overlayAdded = true;
            encodeTimer.Start();
        }

        public void Close()
        {
            encodeTimer.Stop();
            mixer.PluginsRemove(chargen);
            overlayAdded = false;
            mixer.ObjectClose();
        }

        private void EmbedData()
        {
            // Each draw reads Now() again and shows it to hundredths of a second; the same
            // timecodeId field is passed by reference on every call.
            chargen.AddNewItem(timeSource.Now().ToString("yyyy-MM-dd HH:mm:ss.ff"), 0, 0, 0, 1, ref timecodeId);
        }

        private void EncodeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            EmbedData();
        }
    }
}

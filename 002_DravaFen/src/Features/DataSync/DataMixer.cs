/*
 * Overlays a QR code of the latest data line on a video source. A line from the DataRelayService
 * is drawn only if the encode timer has ticked since the last draw, so at most one line per tick
 * becomes a new image and the rest are dropped. Each draw writes a PNG to a temp file that the
 * character generator shows. AddOverlay starts all this, and Close stops it and closes the mixer.
 */
using SoldeNia.WPF.Shared.Unsorted;
using GalaSoft.MvvmLight;
using MLCHARGENLib;
using MPLATFORMLib;
using QRCoder;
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

        /// <summary>
        /// Mixes the source with a QR code of the latest data line, redrawn at most as often as the
        /// frequency allows.
        /// </summary>
        public DataMixer(DataRelayService dataOutput, object source)
        {
            this.dataOutput = dataOutput;
            mixer = new MMixerClass();
            qrCodeOverlay = new CoMLCharGenClass();
            qrGenerator = new QRCodeGenerator();
            qrId = Guid.NewGuid().ToString("N");
            // One draw a second until SetFrequency changes the interval.
            encodeTimer = new Timer(1000);
            encodeTimer.Elapsed += EncodeTimer_Elapsed;
            dataOutput.DataReceived += DataOutput_DataReceived;
            mixer.ObjectStart(source);
        }

        public IMPlugins Mixer => mixer;

        public void SetFrequency(int value)
        {
            // The value is draws per second: 4 gives an interval of 250 ms.
            encodeTimer.Interval = 1000.0 / value;
        }

        public void AddOverlay()
        {
            if (overlayAdded) return;
            // The placeholder No Data is drawn before the plugin is added, so the overlay has an
            // image from the start.
            Draw(DefaultData);
            mixer.PluginsAdd(qrCodeOverlay, 0);
            overlayAdded = true;
            encodeTimer.Start();
        }

        public void Close()
        {
            encodeTimer.Stop();
            dataOutput.DataReceived -= DataOutput_DataReceived;
            mixer.PluginsRemove(qrCodeOverlay);
            overlayAdded = false;
            mixer.ObjectClose();
        }

        private void DataOutput_DataReceived(object sender, string data)
        {
            // Each tick sets the flag and this clears it, which limits draws to the timer rate;
            // the first draw after AddOverlay waits for a tick.
            if (!encodeFlag) return;
            encodeFlag = false;
            Draw(data);
        }

        /// <summary>
        /// Draws the line, at most MaxDataLength characters of it, as a QR code image of about
        /// QrCodeSize pixels.
        /// </summary>
        private void Draw(string data)
        {
            var text = string.IsNullOrWhiteSpace(data) ? DefaultData : data.Length > MaxDataLength ? data[..MaxDataLength] : data;
            using var qrCode = qrGenerator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M);
            var image = System.IO.Path.Combine(System.IO.Path.GetTempPath(), qrId + ".png");
            // Pixels per module are QrCodeSize divided by the matrix size: a 29-module matrix
            // gives 480 / 29 = 16, an image 464 pixels wide. Math.Max keeps at least 1 pixel for
            // large codes.
            System.IO.File.WriteAllBytes(image, new PngByteQRCode(qrCode).GetGraphic(Math.Max(1, QrCodeSize / qrCode.ModuleMatrix.Count)));
            qrCodeOverlay.AddNewItem(image, 0, 0, 0, 1, ref qrId);
        }

        private void EncodeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            encodeFlag = true;
        }
    }
}

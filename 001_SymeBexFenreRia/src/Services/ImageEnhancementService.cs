using GalaSoft.MvvmLight;
using SoldeNia.WPF.Shared.Dispatch;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SymeBex.FenreRia.Services
{
    /// <summary>
    /// Enhances a channel's live preview. Once started, it copies the frame the preview image shows
    /// several times a second and stretches the levels of each colour channel to the full range,
    /// which lifts the contrast and takes out the colour cast of murky or blue-green water. The
    /// result is EnhancedImage, shown over the preview until the enhancement is stopped.
    /// </summary>
    public class ImageEnhancementService : ObservableObject
    {
        /// <summary>
        /// The share of darkest and of brightest pixels of each channel that is clipped, so that a
        /// few stray pixels don't set the levels.
        /// </summary>
        private const double ClipShare = 0.005;
        private static readonly TimeSpan FrameInterval = TimeSpan.FromMilliseconds(100);

        private readonly SoldeNiaImage image;
        private readonly IDispatcher dispatcher;
        private CancellationTokenSource enhancing;
        private BitmapSource enhancedImage;

        public ImageEnhancementService(SoldeNiaImage image, IDispatcher dispatcher)
        {
            this.image = image;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// The last enhanced frame; null while the enhancement is stopped.
        /// </summary>
        public BitmapSource EnhancedImage
        {
            get => enhancedImage;
            private set => Set(ref enhancedImage, value);
        }

        /// <summary>
        /// Starts enhancing the preview's frames; a second call while it runs does nothing.
        /// </summary>
        public void EnhanceImage()
        {
            if (enhancing != null)
            {
                return;
            }

            enhancing = new CancellationTokenSource();
            _ = EnhanceAsync(enhancing.Token);
        }

        /// <summary>
        /// Stops enhancing, and the plain preview shows again.
        /// </summary>
        public void StopEnhance()
        {
            enhancing?.Cancel();
            enhancing = null;
            EnhancedImage = null;
        }

        private async Task EnhanceAsync(CancellationToken token)
        {
            using var timer = new PeriodicTimer(FrameInterval);
            try
            {
                while (await timer.WaitForNextTickAsync(token).ConfigureAwait(false))
                {
                    // The image belongs to the UI thread; its frozen copy can be read on this one.
                    BitmapSource frame = null;
                    dispatcher.Invoke(() =>
                    {
                        frame = image.CopyBackBuffer();
                        frame?.Freeze();
                    });
                    if (frame == null)
                    {
                        continue;
                    }

                    var enhanced = Enhance(frame);
                    // A frame that was still being enhanced when the enhancement stopped is dropped.
                    dispatcher.Invoke(() =>
                    {
                        if (!token.IsCancellationRequested)
                        {
                            EnhancedImage = enhanced;
                        }
                    });
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private static BitmapSource Enhance(BitmapSource frame)
        {
            var bgra = new FormatConvertedBitmap(frame, PixelFormats.Bgra32, null, 0);
            var stride = bgra.PixelWidth * 4;
            var pixels = new byte[stride * bgra.PixelHeight];
            bgra.CopyPixels(pixels, stride, 0);
            StretchLevels(pixels);
            var enhanced = BitmapSource.Create(bgra.PixelWidth, bgra.PixelHeight, frame.DpiX, frame.DpiY, PixelFormats.Bgra32, null, pixels, stride);
            enhanced.Freeze();
            return enhanced;
        }

        /// <summary>
        /// Stretches blue, green and red each on its own, so that the clipped darkest level becomes
        /// 0 and the clipped brightest 255; alpha is left as it is.
        /// </summary>
        private static void StretchLevels(byte[] pixels)
        {
            var clip = (int)(pixels.Length / 4 * ClipShare);
            for (var channel = 0; channel < 3; channel++)
            {
                var histogram = new int[256];
                for (var i = channel; i < pixels.Length; i += 4)
                {
                    histogram[pixels[i]]++;
                }

                int low = 0, high = 255;
                for (var seen = histogram[low]; low < 255 && seen <= clip; seen += histogram[++low])
                {
                }
                for (var seen = histogram[high]; high > 0 && seen <= clip; seen += histogram[--high])
                {
                }
                if (high <= low)
                {
                    continue;
                }

                var levels = new byte[256];
                for (var level = 0; level < 256; level++)
                {
                    levels[level] = (byte)Math.Clamp((level - low) * 255 / (high - low), 0, 255);
                }
                for (var i = channel; i < pixels.Length; i += 4)
                {
                    pixels[i] = levels[pixels[i]];
                }
            }
        }
    }
}

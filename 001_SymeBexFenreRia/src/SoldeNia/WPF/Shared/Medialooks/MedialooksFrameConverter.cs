using MPLATFORMLib;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SoldeNia.WPF.Shared.Medialooks
{
    public static class MedialooksFrameConverter
    {
        /// <summary>
        /// Copies a frame's picture into a new bitmap, which the caller owns and which outlives the
        /// frame. Frames in rows of 32-bit (BGRX) or 24-bit (BGR) pixels are taken; any other layout
        /// throws NotSupportedException.
        /// </summary>
        public static Bitmap MFrame2Bitmap(ref MFrame frame)
        {
            frame.FrameVideoGetProps(out var props);
            frame.FrameVideoGetBytes(out _, out var video);
            var width = props.nWidth;
            var height = props.nHeight;
            var pixelFormat = (width > 0 ? props.nRowBytes / width : 0) switch
            {
                4 => PixelFormat.Format32bppRgb,
                3 => PixelFormat.Format24bppRgb,
                _ => throw new NotSupportedException($"A frame of {width}x{height} in rows of {props.nRowBytes} bytes can't be copied to a bitmap."),
            };

            var bitmap = new Bitmap(width, height, pixelFormat);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, pixelFormat);
            try
            {
                var row = new byte[Math.Min(props.nRowBytes, data.Stride)];
                for (var y = 0; y < height; y++)
                {
                    Marshal.Copy(new IntPtr(video + (long)y * props.nRowBytes), row, 0, row.Length);
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}

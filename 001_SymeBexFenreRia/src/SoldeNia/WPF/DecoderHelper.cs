using System.Runtime.InteropServices;

namespace SoldeNia.WPF
{
    /// <summary>
    /// Tells which hardware video decoders this machine offers, by whether the vendor's decode
    /// runtime loads: NVIDIA's NVDEC (nvcuvid) decodes H.264 and H.265; Intel Quick Sync decodes H.264
    /// through the Media SDK runtime (libmfxhw64) and H.265 through the oneVPL GPU runtime (libmfx64-gen).
    /// </summary>
    public static class DecoderHelper
    {
        public static bool CanNvidiaDecodeH264() => CanLoad("nvcuvid");

        public static bool CanNvidiaDecodeH265() => CanLoad("nvcuvid");

        public static bool CanQuicksyncDecodeH264() => CanLoad("libmfxhw64") || CanQuicksyncDecodeH265();

        public static bool CanQuicksyncDecodeH265() => CanLoad("libmfx64-gen");

        private static bool CanLoad(string library)
        {
            if (!NativeLibrary.TryLoad(library, out var handle))
            {
                return false;
            }

            NativeLibrary.Free(handle);
            return true;
        }
    }
}

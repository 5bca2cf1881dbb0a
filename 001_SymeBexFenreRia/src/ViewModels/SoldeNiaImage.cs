/*
 * Makes D3DImage's protected CopyBackBuffer public, returning the back buffer as a bitmap.
 */
using System.Windows.Media.Imaging;

namespace SymeBex.FenreRia.ViewModels;

public class SoldeNiaImage : System.Windows.Interop.D3DImage
{
    public new BitmapSource CopyBackBuffer()
    {
        return base.CopyBackBuffer();
    }
}

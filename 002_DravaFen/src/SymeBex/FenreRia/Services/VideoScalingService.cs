using MPLATFORMLib;
using SymeBex.FenreRia.Interfaces;
using System.Drawing;

namespace SymeBex.FenreRia.Services;

/// <summary>
/// Puts an input through a mixer of the chosen frame size and rate, so that a writer started on the
/// mixer sends that format. An empty size keeps the input's own.
/// </summary>
public class VideoScalingService
{
    public MMixerClass Scale(IPreviewInput input, Size resolution, double frameRate)
    {
        var size = resolution.IsEmpty ? input.GetResolution() : resolution;
        var format = new M_VID_PROPS { nWidth = size.Width, nHeight = size.Height, dblRate = frameRate };
        var mixer = new MMixerClass();
        mixer.FormatVideoSet(eMFormatType.eMFT_Output, ref format);
        mixer.ObjectStart(input.GetMObject());
        return mixer;
    }
}

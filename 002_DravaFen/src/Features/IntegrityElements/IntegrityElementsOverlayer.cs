using MLCHARGENLib;
using DravaFen.API.Interfaces;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.IntegrityElements
{
    /// <summary>
    /// Writes integrity element text onto the preview as overlay lines.
    /// </summary>
    public class IntegrityElementsOverlayer : DravaFen.API.Interfaces.IIntegrityElementsOverlayer
    {
        /// <summary>
        /// With 30 pixels per line, 35 lines need 1050 pixels of height.
        /// </summary>
        private const int MaxLine = 35;
        private const int LineHeight = 30;
        private readonly SymeBex.FenreRia.ViewModels.PreviewVM preview;
        private readonly MLCHARGENLib.CoMLCharGenClass overlay;

        /// <summary>
        /// One entry per overlay line.
        /// </summary>
        public string[] OverlaysText { get; set; }
    }
}

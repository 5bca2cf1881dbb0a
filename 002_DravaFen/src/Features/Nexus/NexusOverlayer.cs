using MLCHARGENLib;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DravaFen.Features.Nexus
{
    /// <summary>
    /// Draws Nexus overlay fields onto a channel's preview through the character generator, using
    /// saved layouts.
    /// </summary>
    public class NexusOverlayer : INexusOverlay
    {
        private readonly System.Collections.Generic.List<Layout> layouts;
        private readonly MLCHARGENLib.CoMLCharGenClass overlay;
        private readonly System.Collections.Generic.Dictionary<string, NexusServer.OverlayField> overlayKeys;
        private readonly SymeBex.FenreRia.ViewModels.PreviewVM preview;
        private string channelId;
        private string channelName;
        private IEnumerable<NexusServer.OverlayField> fields;
        private System.Guid selectedLayout;

        /// <summary>
        /// Frees a GDI handle. Every bitmap made with CreateBitmap must be passed here once, or the
        /// handle leaks.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        [DllImport("gdi32.dll")]
        public static extern nint CreateBitmap(int nWidth, int nHeight, uint cPlanes, uint cBitsPerPel, nint lpvBits);

        /// <summary>
        /// Only stores the reference. The fields are drawn later, so changes the caller makes to
        /// the sequence afterwards still show.
        /// </summary>
        public void SetOverlayFields(System.Collections.Generic.IEnumerable<NexusServer.OverlayField> fields)
        {
            this.fields = fields;
        }

        public string ChannelName => channelName;
    }
}

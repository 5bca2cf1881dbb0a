/*
 * Renders Nexus overlay fields on a preview through a character-generator plugin. Callers hand in
 * the latest fields with SetOverlayFields, and a one-second timer redraws them. Each draw picks a
 * layout, filters and orders the fields by that layout's keys, removes the items of fields no
 * longer shown, and adds the rest again. overlayKeys records which item ids are on screen and is
 * locked while it changes, because the timer runs draws on thread-pool threads.
 */
using MLCHARGENLib;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DravaFen.Features.Nexus
{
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
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so Draw runs away from the
        /// UI thread.
        /// </summary>
        private readonly System.Timers.Timer drawTimer = new(1000);

        /// <summary>
        /// Draws the fields on the preview once a second.
        /// </summary>
        public NexusOverlayer(SymeBex.FenreRia.ViewModels.PreviewVM preview, System.Collections.Generic.List<Layout> layouts, string channelId, string channelName)
        {
            this.preview = preview;
            this.layouts = layouts;
            this.channelId = channelId;
            this.channelName = channelName;
            overlay = new MLCHARGENLib.CoMLCharGenClass();
            overlayKeys = new System.Collections.Generic.Dictionary<string, NexusServer.OverlayField>();
            preview.IMPlugins.PluginsAdd(overlay, 0);
            drawTimer.Elapsed += (s, e) => Draw();
            drawTimer.Start();
        }

        /// <summary>
        /// Guid.Empty, the default, matches only a layout with that id; otherwise the first layout
        /// is used.
        /// </summary>
        public System.Guid SelectedLayout { get => selectedLayout; set => selectedLayout = value; }

        /// <summary>
        /// Draws the fields of the selected layout (the first one when none is selected), a line
        /// each under the layout's corner, and removes the lines of fields no longer sent.
        /// </summary>
        public void Draw()
        {
            // An unknown or unset id falls back to the first layout. With no layouts at all,
            // layout is null and every field is shown from 0,0.
            var layout = layouts.Find(l => l.Id == selectedLayout) ?? layouts.FirstOrDefault();
            // A layout with no keys shows every field in the order it was sent, because IndexOf
            // gives -1 for all of them and OrderBy is stable. Otherwise only listed keys are
            // shown, in Keys order. For example, Keys [Depth, Heading] with fields Heading, Depth
            // and Speed puts Depth at Y and Heading at Y+30, and drops Speed.
            var shown = (fields ?? Enumerable.Empty<NexusServer.OverlayField>())
                .Where(f => layout == null || layout.Keys.Count == 0 || layout.Keys.Contains(f.Key))
                .OrderBy(f => layout == null ? 0 : layout.Keys.IndexOf(f.Key))
                .ToList();
            lock (overlayKeys)
            {
                // ToList copies the stale keys first, so removing them does not change the
                // dictionary while it is being enumerated.
                foreach (var key in overlayKeys.Keys.Except(shown.Select(f => f.Key)).ToList())
                {
                    overlay.RemoveItem(key, 0);
                    overlayKeys.Remove(key);
                }
                for (int i = 0; i < shown.Count; i++)
                {
                    string id = shown[i].Key;
                    // Every shown field is added on every tick with its key as the id. Trim drops
                    // the joining space when the label or value is empty, and rows step 30 down
                    // from the layout's Y.
                    overlay.AddNewItem($"{shown[i].Label} {shown[i].Value}".Trim(), layout?.X ?? 0, (layout?.Y ?? 0) + i * 30, 0, 1, ref id);
                    // Records the id so a later draw can remove the item once its field stops
                    // being sent.
                    overlayKeys[id] = shown[i];
                }
            }
        }

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        [DllImport("gdi32.dll")]
        public static extern nint CreateBitmap(int nWidth, int nHeight, uint cPlanes, uint cBitsPerPel, nint lpvBits);

        public void SetOverlayFields(System.Collections.Generic.IEnumerable<NexusServer.OverlayField> fields)
        {
            // Only the reference is stored; the next timer tick draws it, so changes appear within
            // about a second.
            this.fields = fields;
        }

        public string ChannelName => channelName;
    }
}

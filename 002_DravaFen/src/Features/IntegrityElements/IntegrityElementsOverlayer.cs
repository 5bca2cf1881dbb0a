/*
 * Draws a list of text lines on a preview as character-generator items, stacked top down with one
 * item per line. The overlay plugin is added to the preview once, in the constructor, and every
 * assignment to OverlaysText redraws the items.
 */
using MLCHARGENLib;
using DravaFen.API.Interfaces;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.IntegrityElements
{
    public class IntegrityElementsOverlayer : DravaFen.API.Interfaces.IIntegrityElementsOverlayer
    {
        /// <summary>
        /// Lines past this count are dropped; with LineHeight 30, the last possible row sits at y =
        /// 34 * 30 = 1020.
        /// </summary>
        private const int MaxLine = 35;
        private const int LineHeight = 30;
        private readonly SymeBex.FenreRia.ViewModels.PreviewVM preview;
        private readonly MLCHARGENLib.CoMLCharGenClass overlay;
        private string[] overlaysText = Array.Empty<string>();

        public IntegrityElementsOverlayer(SymeBex.FenreRia.ViewModels.PreviewVM preview)
        {
            this.preview = preview;
            overlay = new MLCHARGENLib.CoMLCharGenClass();
            preview.IMPlugins.PluginsAdd(overlay, 0);
        }

        /// <summary>
        /// One entry per overlay line.
        /// Setting it draws the first MaxLine lines, top down, and removes the lines it no longer has.
        /// </summary>
        public string[] OverlaysText
        {
            get => overlaysText;
            set
            {
                var lines = (value ?? Array.Empty<string>()).Take(MaxLine).ToArray();
                for (int i = 0; i < MaxLine; i++)
                {
                    // The id depends only on the row, integrity0 to integrity34, so each row is
                    // addressed by the same id on every assignment.
                    string id = $"integrity{i}";
                    if (i < lines.Length)
                    {
                        overlay.AddNewItem(lines[i], 0, i * LineHeight, 0, 1, ref id);
                    }
                    else if (i < overlaysText.Length)
                    {
                        // Only rows the previous text had are removed; for example, going from 5
                        // lines to 2 removes integrity2, integrity3 and integrity4.
                        overlay.RemoveItem(id, 0);
                    }
                }
                overlaysText = lines;
            }
        }
    }
}

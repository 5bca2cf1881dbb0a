/*
 * Lists the renderer's output devices by name: it asks the renderer for the device count, then for
 * each name by index. An instance records once, at construction, whether any name contains the
 * fixed string in its check, ignoring case.
 */
using MPLATFORMLib;
using SymeBex.FenreRia.Services;

namespace DravaFen.Services
{
    public class VideoCardService
    {
        public bool IsQuadro { get; }

        public VideoCardService(MRendererClass renderer)
        {
            IsQuadro = Outputs(renderer).Any(o => o.Contains("Quadro", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The output cards the renderer can play out of.
        /// </summary>
        public static List<string> Outputs(MRendererClass renderer)
        {
            renderer.DeviceGetCount("renderer", out var count);
            var outputs = new List<string>();
            for (var i = 0; i < count; i++)
            {
                renderer.DeviceGetByIndex("renderer", i, out var name);
                outputs.Add(name);
            }
            return outputs;
        }
    }
}

/*
 * Contract for a mixer that exposes its plugins, frequency, overlay and closing.
 */
using MPLATFORMLib;

namespace DravaFen.Features.DataSync
{
    public interface IMixer
    {
        IMPlugins Mixer { get; }
        void SetFrequency(int value);
        void AddOverlay();
        void Close();
    }
}

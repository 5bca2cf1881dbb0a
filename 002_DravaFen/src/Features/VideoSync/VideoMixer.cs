/*
 * Owns a single mixer object, created with the instance and exposed read-only.
 */
using MPLATFORMLib;
using DravaFen.Features.RTSPOutput;
using DravaFen.Features.VideoOutput;
using System.Windows;

namespace DravaFen.Features.VideoSync
{
    public class VideoMixer
    {
        public MMixerClass Mixer { get; } = new();
    }
}

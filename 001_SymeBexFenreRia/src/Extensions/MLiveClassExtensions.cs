using MPLATFORMLib;

namespace SymeBex.FenreRia.Extensions
{
    public static class MLiveClassExtensions
    {
        /// <summary>
        /// Takes the live input's audio from the named device, at the given gain.
        /// </summary>
        public static void SetAudioDevice(this MLiveClass liveClass, string audioDevice, int gain)
        {
            liveClass.DeviceSet("audio", audioDevice, string.Empty);
            liveClass.SetAudioGain(gain);
        }

        public static void SetAudioGain(this MLiveClass liveClass, int gain)
        {
            liveClass.PropsSet("object::audio_gain", gain.ToString());
        }
    }
}

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// An input whose audio device and gain can be chosen.
    /// </summary>
    public interface IAudioInput
    {
        void SetAudioDevice(string audioDevice, int gain);

        void SetAudioGain(int gain);
    }
}

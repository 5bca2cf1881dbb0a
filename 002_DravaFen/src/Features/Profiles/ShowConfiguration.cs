using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Shared.AudioInput;

namespace DravaFen.Features.Profiles
{
    /// <summary>
    /// A show: a named look (its colour number, waveform graph and data time source settings) that
    /// a profile offers.
    /// </summary>
    public class ShowConfiguration
    {
        public string ShowName { get; set; }

        public DeploymentEnvironments Channel { get; set; }

        public int Color { get; set; }

        public WaveformGraphSettings WaveformGraphSettings { get; set; }

        /// <summary>
        /// The data time source's settings model, kept as it is given.
        /// </summary>
        public object DataTimeSourceSettings { get; set; }

        /// <summary>
        /// Adds the show to the default profile; selecting that profile saves it.
        /// </summary>
        public static void AddShowConfiguration(ShowConfiguration show)
        {
            ProfileService.DefaultProfile.Shows.Add(show);
        }
    }
}

using System.Net.NetworkInformation;

namespace SoldeNia.Standard.Models
{
    /// <summary>
    /// Checks what streaming and the cloud services need before they are tried: a network.
    /// </summary>
    public class StreamCheck
    {
        private bool hasNetwork = true;

        /// <summary>
        /// True until the prerequisites are loaded; then whether a network is up, kept current.
        /// </summary>
        public bool HasNetwork => hasNetwork;

        public void LoadStreamingPrequisites()
        {
            hasNetwork = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += (s, e) => hasNetwork = e.IsAvailable;
        }
    }
}

/*
 * Filters the lines a shared UDP listener receives down to those sent from the camera's address,
 * and re-raises them as its own DataReceived; sending is a no-op.
 */
using SoldeNia.WPF.Infrastructure.Communication;
using System;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinDataListener : ISenderReceiver<CommunicationData>, IDisposable
    {
        private readonly RayfinIPService rayfinIPService;

        readonly SubCUDPListener udpListener;

        #region Events

        public event EventHandler<string> DataReceived;

        #endregion
        public Task SendAsync(CommunicationData data)
        {
            return Task.CompletedTask;
        }
        [JsonIgnore]
        public string IPAddress => rayfinIPService.IPAddress;

        /// <summary>
        /// For JSON deserialization; it leaves both services null and subscribes to nothing, so no
        /// lines are passed on.
        /// </summary>
        [JsonConstructor]
        public RayfinDataListener()
        {

        }

        /// <summary>
        /// Passes on the data lines that the connected camera sends to the listener; the lines of
        /// other senders on the same port are not its data.
        /// </summary>
        public RayfinDataListener(RayfinIPService rayfinIPService, SubCUDPListener udpListener)
        {
            this.rayfinIPService = rayfinIPService;
            this.udpListener = udpListener;
            udpListener.DataReceived += UdpListener_DataReceived;
        }

        public void Dispose()
        {
            // Covers the null listener left by the parameterless constructor.
            if (udpListener != null)
            {
                udpListener.DataReceived -= UdpListener_DataReceived;
            }
        }

        private void UdpListener_DataReceived(object sender, string line)
        {
            // Compares only the host: an IPAddress of "host:port" is cut at the first colon, and a
            // null address matches no sender.
            if (udpListener.LastSender.Address.ToString() == IPAddress?.Split(':')[0])
            {
                DataReceived?.Invoke(this, line);
            }
        }
    }
}

using SoldeNia.WPF.Infrastructure.Communication;
using System;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinDataListener : ISenderReceiver<CommunicationData>, IDisposable
    {
        private readonly RayfinIPService rayfinIPService;

        readonly SubCUDPListener updListener;

        #region Events

        public event EventHandler<string> DataReceived;

        #endregion
        /// <summary>
        /// Sends nothing; the returned task is already complete.
        /// </summary>
        public Task SendAsync(CommunicationData data)
        {
            return Task.CompletedTask;
        }
        [JsonIgnore]
        public string IPAddress => rayfinIPService.IPAddress;

        /// <summary>
        /// Parameterless constructor used by the JSON deserializer.
        /// </summary>
        [JsonConstructor]
        public RayfinDataListener()
        {

        }

        /// <summary>
        /// Passes on the data lines that the connected camera sends to the listener; the lines of
        /// other senders on the same port are not its data.
        /// </summary>
        public RayfinDataListener(RayfinIPService rayfinIPService, SubCUDPListener updListener)
        {
            this.rayfinIPService = rayfinIPService;
            this.updListener = updListener;
            updListener.DataReceived += UpdListener_DataReceived;
        }

        public void Dispose()
        {
            if (updListener != null)
            {
                updListener.DataReceived -= UpdListener_DataReceived;
            }
        }

        private void UpdListener_DataReceived(object sender, string line)
        {
            if (updListener.LastSender.Address.ToString() == IPAddress?.Split(':')[0])
            {
                DataReceived?.Invoke(this, line);
            }
        }
    }
}

using SoldeNia.WPF.Infrastructure.Communication;
using System;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinDataListener : ISenderReceiver<CommunicationData>, IDisposable
    {
        private readonly string ipAddress;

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
        public string IPAddress => ipAddress;

        /// <summary>
        /// Parameterless constructor used by the JSON deserializer.
        /// </summary>
        [JsonConstructor]
        public RayfinDataListener()
        {

        }

        public void Dispose()
        {
            throw new NotImplementedException("gap: issue 13");
        }
    }
}

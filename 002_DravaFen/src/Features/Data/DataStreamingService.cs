using Microsoft.AspNetCore.SignalR.Client;
using DravaFen.ViewModels;
using System.Threading.Tasks;

namespace DravaFen.Features.Data
{
    public class DataStreamingService
    {
        private readonly HubConnection clientHub;
        private readonly SoldeNiaMultiStreamingVM videoStream;
        /// <summary>
        /// Being static, one last-sent value is shared by every instance of this service.
        /// </summary>
        private static string lastSent = string.Empty;

        public DataStreamingService(HubConnection clientHub, SoldeNiaMultiStreamingVM videoStream)
        {
            this.clientHub = clientHub;
            this.videoStream = videoStream;
        }

        /// <summary>
        /// Sends the data over the hub with the output's stream, unless it is the value last sent.
        /// </summary>
        public Task SendAsync(string data)
        {
            if (data == lastSent)
            {
                return Task.CompletedTask;
            }
            lastSent = data;
            return clientHub.SendAsync("SendData", videoStream.StreamId, data);
        }
    }
}

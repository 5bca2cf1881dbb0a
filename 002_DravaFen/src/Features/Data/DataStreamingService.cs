using Microsoft.AspNetCore.SignalR.Client;
using DravaFen.ViewModels;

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
    }
}

using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Features.DataRouting
{
    public class SignalRReceivingService : ObservableObject, ISenderReceiver<CommunicationData>, IReceiver<string>
    {
        private int delay;
        private EventHandler<string> dataReceived;
        private EventHandler<string> received;

        public event EventHandler<string> DataReceived;

        public event EventHandler<string> Received;

        /// <summary>
        /// Takes every data line the hub routes to this client, and raises it after the delay in
        /// milliseconds, so that it meets the video it belongs to.
        /// </summary>
        public SignalRReceivingService(HubConnection hub, int delay)
        {
            this.delay = delay;
            hub?.On<string, string>("ReceiveData", async (key, data) =>
            {
                await Task.Delay(delay);
                DataReceived?.Invoke(this, data);
                Received?.Invoke(this, data);
            });
        }

        /// <summary>
        /// Sending does nothing here: the task completes at once and the data is ignored.
        /// </summary>
        public Task SendAsync(CommunicationData data)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Input collections are matched by ToString text, so changing this string changes which
        /// item a saved selection finds.
        /// </summary>
        public override string ToString()
        {
            return "Data Routing";
        }

        public int Delay => delay;
    }
}

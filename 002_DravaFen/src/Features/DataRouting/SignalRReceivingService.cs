using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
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

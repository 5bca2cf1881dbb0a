/*
 * Merges the data of several SignalRDataReceivingService instances into one data input: whatever
 * any of them raises is raised again as this object's DataReceived. It cannot send, and it is
 * listed under the name Presentation Data.
 */
using SoldeNia.WPF.Infrastructure.Communication;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DravaFen.Features.Data;
using System.Reflection;

namespace DravaFen.Features.DataSync
{
    [Obfuscation(Exclude = true)]
    public class CompositeDataReceiver : ISenderReceiver<CommunicationData>
    {
        private string lastReceived;
        private EventHandler<string> dataReceived;

        public event EventHandler<string> DataReceived;

        /// <summary>
        /// Raises the data of every presentation input's receiving service as its own.
        /// </summary>
        public CompositeDataReceiver(IEnumerable<SignalRDataReceivingService> receivers)
        {
            foreach (SignalRDataReceivingService receiver in receivers)
            {
                receiver.DataReceived += (s, data) =>
                {
                    // Keeps the latest line from any receiver; the subscriptions made here are
                    // never removed.
                    lastReceived = data;
                    DataReceived?.Invoke(this, data);
                };
            }
        }

        public Task SendAsync(CommunicationData data)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// DataTimeSourceVM saves and finds inputs by ToString, so changing this text loses saved
        /// choices of this input.
        /// </summary>
        public override string ToString()
        {
            return "Presentation Data";
        }
    }
}

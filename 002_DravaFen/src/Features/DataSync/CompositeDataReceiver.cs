using SoldeNia.WPF.Infrastructure.Communication;
using System;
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
        /// This text is used when input collections are matched by ToString, so treat it as an
        /// identifier.
        /// </summary>
        public override string ToString()
        {
            return "Presentation Data";
        }
    }
}

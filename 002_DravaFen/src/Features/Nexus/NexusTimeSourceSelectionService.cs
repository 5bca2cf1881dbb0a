/*
 * Lets the user choose which Nexus TCP server feeds the composite time source's Nexus time.
 * Setting the selection stores it and points the time source's NexusTimeSource input at it, both
 * inside one dispatcher call.
 */
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.TimeSource;
using System.Collections.Generic;
using System.Timers;

namespace DravaFen.Features.Nexus
{
    public class NexusTimeSourceSelectionService
    {
        private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
        private readonly System.Collections.Generic.IEnumerable<NexusTCPServer> nexusTCPServers;
        private readonly SoldeNia.WPF.Shared.TimeSource.CompositeTimeSource timeSource;
        private NexusTCPServer selected;

        public NexusTimeSourceSelectionService(IDispatcher dispatcher, IEnumerable<NexusTCPServer> nexusTCPServers, CompositeTimeSource timeSource)
        {
            this.dispatcher = dispatcher;
            this.nexusTCPServers = nexusTCPServers;
            this.timeSource = timeSource;
        }

        public IEnumerable<NexusTCPServer> NexusTCPServers => nexusTCPServers;

        /// <summary>
        /// The server whose lines the composite time source's Nexus time is read from.
        /// </summary>
        public NexusTCPServer Selected
        {
            get => selected;
            // Invoke keeps the field and the time source input changing together on the
            // dispatcher, whatever thread sets the property.
            set => dispatcher.Invoke(() =>
            {
                selected = value;
                timeSource.NexusTimeSource.Input = value;
            });
        }
    }
}

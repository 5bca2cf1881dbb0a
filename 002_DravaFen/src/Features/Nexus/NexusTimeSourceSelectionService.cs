using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.TimeSource;
using System.Collections.Generic;
using System.Timers;

namespace DravaFen.Features.Nexus
{
    /// <summary>
    /// Lets the user pick which Nexus TCP server feeds the composite time source. Changes are
    /// marshalled through the dispatcher.
    /// </summary>
    public class NexusTimeSourceSelectionService
    {
        private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
        private readonly System.Collections.Generic.IEnumerable<NexusTCPServer> nexusTCPServers;
        private readonly SoldeNia.WPF.Shared.TimeSource.CompositeTimeSource timeSource;
    }
}

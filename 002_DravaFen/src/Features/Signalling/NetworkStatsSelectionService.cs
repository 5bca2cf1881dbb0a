/*
 * Wraps a NetworkStatsService so callers can change which server it measures, and exposes that
 * same service for reading results. Select always stops the current measurement before it may
 * start another.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using SoldeNia.WPF.Shared.Projects;
using System.Windows.Threading;
using com.teldevel.cps.rt;
using System.Timers;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Shared.Unsorted;
using SoldeNia.Core.Interfaces;
using System.Windows.Media.Animation;
using SymeBex.FenreRia.Services;

namespace DravaFen.Features.Signalling
{
    public class NetworkStatsSelectionService
    {

        private readonly NetworkStatsService networkStats;

        public NetworkStatsSelectionService(NetworkStatsService networkStats)
        {
            this.networkStats = networkStats;
        }

        /// <summary>
        /// Hands out the wrapped service, so callers read results from the instance that Select
        /// starts and stops.
        /// </summary>
        public NetworkStatsService NetworkStats => networkStats;

        /// <summary>
        /// Measures the server from now on; no server stops the measuring.
        /// </summary>
        public void Select(string server)
        {
            // Stopping first and unconditionally means a blank server name still ends the previous
            // measurement.
            networkStats.Stop();
            if (!string.IsNullOrWhiteSpace(server))
            {
                networkStats.Start(server);
            }
        }
    }
}

using System.Collections.Concurrent;
using SoldeNia.WPF.Shared.TimeSource;
using System;

namespace DravaFen.Features.Nexus
{
    /// <summary>
    /// Merges several time sources into one Nexus time.
    /// </summary>
    public class CompositeNexusTimeSource : SoldeNia.WPF.Shared.TimeSource.ITimeSourceService
    {
        /// <summary>
        /// Remembers the last time returned, so successive readings can be compared.
        /// </summary>
        private System.DateTimeOffset previousNexusNow;
        /// <summary>
        /// A concurrent bag, because sources may be added while readers enumerate from other
        /// threads.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentBag<SoldeNia.WPF.Shared.TimeSource.ITimeSourceService> timeSourceServices;

        public DateTimeOffset Now()
        {
            throw new NotImplementedException("gap: issue 11");
        }

        public override string ToString()
        {
            return "Nexus Survery Time Source";
        }
    }
}

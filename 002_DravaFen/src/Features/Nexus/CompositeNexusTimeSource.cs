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
        private System.Collections.Concurrent.ConcurrentBag<SoldeNia.WPF.Shared.TimeSource.ITimeSourceService> timeSourceServices = new();

        /// <summary>
        /// The time of a valid source, never earlier than the time given before; the local clock
        /// while no source is valid.
        /// </summary>
        public System.DateTimeOffset Now()
        {
            System.DateTimeOffset now = timeSourceServices.FirstOrDefault(s => s.IsValid)?.Now() ?? System.DateTimeOffset.Now;
            if (now < previousNexusNow)
            {
                return previousNexusNow;
            }
            return previousNexusNow = now;
        }

        public void AddPrimarySource(SoldeNia.WPF.Shared.TimeSource.ITimeSourceService source)
        {
            timeSourceServices.Add(source);
        }

        public override string ToString()
        {
            return "Nexus Survery Time Source";
        }
    }
}

using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using System.Collections.Generic;

namespace DravaFen.Features.Inspector
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RecentInspectionService : ISetting, IId
    {
        /// <summary>
        /// Primary key under which this setting is stored.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Getter only, so callers change the list in place rather than replacing it.
        /// </summary>
        public List<string> RecentInspections { get; }
    }
}

using SoldeNia.Core.Interfaces;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using System;

namespace DravaFen.Services
{
    /// <summary>
    /// One instance serves both path parsing and path time parsing through two interfaces.
    /// </summary>
    public class PathParsingService : IPathParsingService, IPathTimeParsingService
    {
        private readonly DefinedDataRepo definedDataRepo;
        /// <summary>
        /// A delegate rather than a string, so the channel name is read at call time.
        /// </summary>
        private readonly Func<string> getChannelName;
        private readonly int id;
        private readonly IProjectContext projectContext;
        private readonly ITimeSourceService timeSource;
        /// <summary>
        /// Fixed when the instance is built, like the id above.
        /// </summary>
        private readonly string type;
    }
}

/*
 * Expands ${...} fields in path templates for one channel, drawing on an id, a type, a
 * channel-name callback, the project name, defined data and a time source. Parse reads the time
 * once, and then a regular expression replaces each field. Fixed names are tried first, then
 * defined data values. Any other field is used as a DateTimeOffset format string.
 */
using SoldeNia.Core.Interfaces;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DravaFen.Services
{
    public class PathParsingService : IPathParsingService, IPathTimeParsingService
    {
        private readonly DefinedDataRepo definedDataRepo;
        private readonly Func<string> getChannelName;
        private readonly int id;
        private readonly IProjectContext projectContext;
        private readonly ITimeSourceService timeSource;
        private readonly string type;

        public PathParsingService(int id, string type, Func<string> getChannelName, ITimeSourceService timeSource, DefinedDataRepo definedDataRepo, IProjectContext projectContext)
        {
            this.id = id;
            this.type = type;
            this.getChannelName = getChannelName;
            this.timeSource = timeSource;
            this.definedDataRepo = definedDataRepo;
            this.projectContext = projectContext;
        }

        public DateTimeOffset Now() => timeSource.Now();

        /// <summary>
        /// Fills ${channelname}, ${id}, ${type}, ${project} and each defined data name; any other
        /// field is a date and time format (${yyyy}, ${HH}, ${fff}...) of the time source's now.
        /// </summary>
        public string Parse(string template)
        {
            // The clock is read once for the whole template, so ${HH} and ${mm} in the same path
            // cannot straddle a minute change.
            DateTimeOffset now = Now();
            return Regex.Replace(template, @"\$\{([^}]+)\}", match =>
            {
                string field = match.Groups[1].Value;
                switch (field)
                {
                    case "channelname":
                        return getChannelName();
                    case "id":
                        return id.ToString(CultureInfo.InvariantCulture);
                    case "type":
                        return type;
                    case "project":
                        return projectContext?.ProjectName ?? string.Empty;
                }
                // A single-letter field such as ${d} gets a % prefix so it is read as a custom
                // format, giving "5" on day 5, and not as the standard short-date pattern.
                return definedDataRepo != null && definedDataRepo.Data.TryGetValue(field, out string value)
                    ? value
                    : now.ToString(field.Length == 1 ? "%" + field : field, CultureInfo.InvariantCulture);
            });
        }
    }
}

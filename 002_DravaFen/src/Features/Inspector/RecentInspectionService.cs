/*
 * Keeps the saved list of recent inspection directories, newest first.
 */
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Inspector
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RecentInspectionService : ISetting, IId
    {
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The property has no setter, so reading JSON fills this existing list instead of
        /// replacing it.
        /// </summary>
        [JsonObjectCreationHandling(JsonObjectCreationHandling.Populate)]
        public List<string> RecentInspections { get; } = new();

        /// <summary>
        /// Puts the inspection directory first, once.
        /// </summary>
        public void Add(string inspectionDirectory)
        {
            // Remove drops only the first copy before the directory goes to the front. Example:
            // [B, A, C] with Add(A) becomes [A, B, C].
            RecentInspections.Remove(inspectionDirectory);
            RecentInspections.Insert(0, inspectionDirectory);
        }

        Task ISetting.ApplySettingsAsync(object clone)
        {
            RecentInspections.Clear();
            RecentInspections.AddRange(((RecentInspectionService)clone).RecentInspections);
            return Task.CompletedTask;
        }
    }
}

/*
 * Turns each non-empty set of values from a Rayfin input's defined data into a DataDefined event,
 * making it a source of data definitions.
 */
using SoldeNia.WPF.Shared.DefinedData;
using DravaFen.Features.Rayfin;
using System;
using System.Collections.Generic;

namespace DravaFen.Features.Data
{
    internal class RayfinDataDefinitionParsingService : IDataDefinitionParsingService
    {
        private readonly RayfinRTSPInputVM rayfin;
        private EventHandler<Dictionary<string, string>> dataDefined;

        public event EventHandler<Dictionary<string, string>> DataDefined;

        /// <summary>
        /// Each set of values the Rayfin of this input shows is a data definition.
        /// </summary>
        public RayfinDataDefinitionParsingService(RayfinRTSPInputVM rayfin, RayfinDefinedDataVM definedData)
        {
            this.rayfin = rayfin;
            definedData.DataChanged += (sender, data) =>
            {
                if (data.Count > 0)
                {
                    // A new dictionary is made each time, so handlers get their own copy and later
                    // changes to the source set don't alter it; empty sets are skipped.
                    DataDefined?.Invoke(this, new Dictionary<string, string>(data));
                }
            };
        }
    }
}

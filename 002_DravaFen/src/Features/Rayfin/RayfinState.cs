using System.Collections.Generic;
using DravaFen.ViewModels;
using System.Runtime.CompilerServices;

namespace DravaFen.Features.Rayfin;
    public class RayfinState
    {
        /// <summary>
        /// The default Dictionary comparer is case-sensitive, so keys that differ only in case are
        /// kept separately.
        /// </summary>
        private readonly Dictionary<string, string> dict;
    }

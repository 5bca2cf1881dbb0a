using ExifLibrary;
using SymeBex.Extras;
using System;
using System.Collections.Generic;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Services
{
    /// <summary>
    /// Holds EXIF tags to write into pictures, each stamped with the time it was set.
    /// </summary>
    public class ExifService
    {
        private readonly Timer cleanupTimer;
        private readonly Func<bool> isFlashEnabled;
        /// <summary>
        /// Timestamps kept per tag let the cleanup timer drop tags older than the ttl.
        /// </summary>
        private readonly Dictionary<ExifTag, DateTime> tagTimestamps;
        private readonly TimeSpan ttl;
        /// <summary>
        /// Observable so the UI sees tags as they are added or expire.
        /// </summary>
        public ObservableDictionary<ExifTag, object?> Tags { get; } = new();
    }
}

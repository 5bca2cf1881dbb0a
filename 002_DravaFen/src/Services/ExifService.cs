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

        /// <summary>
        /// Each tag that is set is kept for the ttl; the flag tells whether the flash fires with a still.
        /// </summary>
        public ExifService(Func<bool> isFlashEnabled, TimeSpan ttl)
        {
            this.isFlashEnabled = isFlashEnabled;
            this.ttl = ttl;
            tagTimestamps = new Dictionary<ExifTag, DateTime>();
            cleanupTimer = new Timer(ttl.TotalMilliseconds);
            cleanupTimer.Elapsed += (s, e) => RemoveExpiredTags();
            cleanupTimer.Start();
        }

        public void SetTag(ExifTag tag, object? value)
        {
            lock (tagTimestamps)
            {
                tagTimestamps[tag] = DateTime.UtcNow;
            }
            Tags[tag] = value;
        }

        /// <summary>
        /// The tags to write into a picture taken now: those set within the ttl, and the flash.
        /// </summary>
        public Dictionary<ExifTag, object> GetTags()
        {
            RemoveExpiredTags();
            var tags = new Dictionary<ExifTag, object>();
            foreach (var tag in Tags)
            {
                if (tag.Value is not null)
                {
                    tags[tag.Key] = tag.Value;
                }
            }
            tags[ExifTag.Flash] = isFlashEnabled() ? 1 : 0;
            return tags;
        }

        private void RemoveExpiredTags()
        {
            List<ExifTag> expired;
            lock (tagTimestamps)
            {
                expired = tagTimestamps.Where(t => DateTime.UtcNow - t.Value > ttl).Select(t => t.Key).ToList();
                expired.ForEach(tag => tagTimestamps.Remove(tag));
                // Within the lock: a tag whose time is out but that is still held would go into a still.
                expired.ForEach(tag => Tags.Remove(tag));
            }
        }
    }
}

using System.Collections.Generic;
using DravaFen.ViewModels;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace DravaFen.Features.Rayfin;
    /// <summary>
    /// Values the camera reports, by name: its whole state, or what changed since the last poll.
    /// </summary>
    public class RayfinState
    {
        /// <summary>
        /// The default Dictionary comparer is case-sensitive, so keys that differ only in case are
        /// kept separately.
        /// </summary>
        private readonly Dictionary<string, string> dict;

        public RayfinState(Dictionary<string, string> dict)
        {
            this.dict = dict;
        }

        /// <summary>
        /// False when the state holds no such value, or one that doesn't read as a T.
        /// </summary>
        public bool TryGet<T>(string key, out T value)
        {
            value = default;
            if (!dict.TryGetValue(key, out string text))
            {
                return false;
            }

            try
            {
                value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Hands the value on when the state holds one that reads as a T.
        /// </summary>
        public void Read<T>(string key, Action<T> take)
        {
            if (TryGet(key, out T value))
            {
                take(value);
            }
        }
    }

using System.Collections.Generic;

namespace SoldeNia.WPF.Shared.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Sets the key's value, adding the key when it is new.
        /// </summary>
        public static void Update<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}

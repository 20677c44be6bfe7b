// Stand-in for QuickEngine's dictionary extensions.
using System.Collections.Generic;

namespace QuickEngine.Extensions
{
    /// <summary>Dictionary helpers.</summary>
    public static class DictionaryExtensions
    {
        /// <summary>Adds the pair only when the key is absent.</summary>
        public static void TryAddKey<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary.TryAdd(key, value);
        }
    }
}

using System.Collections.Generic;

namespace Common
{
    public static class DictionaryExtensions
    {
        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            dict[key] = value;
        }

        /// <summary>
        /// Removes the key when present; a missing key is no error.
        /// </summary>
        public static void RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            dict.Remove(key);
        }

        /// <summary>
        /// The value under key, or the default of TValue when there is none.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            TValue value;
            return dict.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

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

        public static void AddOrAddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dict, TKey key, TValue value)
        {
            List<TValue> list;
            if (!dict.TryGetValue(key, out list))
                dict.Add(key, list = new List<TValue>());
            list.Add(value);
        }

        /// <summary>
        /// Appends str to the string under key, or adds it when the key is new.
        /// </summary>
        public static void AddOrAddToStr<TKey>(this IDictionary<TKey, string> dict, TKey key, string str)
        {
            string value;
            dict[key] = dict.TryGetValue(key, out value) ? value + str : str;
        }

        public static void AddOrIncrement<TKey>(this IDictionary<TKey, double> dict, TKey key, double value)
        {
            double current;
            dict.TryGetValue(key, out current);
            dict[key] = current + value;
        }

        /// <summary>
        /// Removes every entry that matches.
        /// </summary>
        public static void RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dict, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            foreach (var entry in dict.Where(predicate).ToList())
                dict.Remove(entry.Key);
        }
    }
}

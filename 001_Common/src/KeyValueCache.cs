/*
 * On a miss, GetItem calls the virtual LoadItem while still holding the lock, so one new key is
 * loaded only once. Loads of different keys also wait for each other. Subclasses may override
 * LoadItem instead of passing a load function.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Values loaded once a key and kept until removed; the cache and every lookup share the
    /// lock on CachedItems.
    /// </summary>
    public class KeyValueCache<TKey, TValue>
    {
        protected readonly Dictionary<TKey, TValue> CachedItems = new Dictionary<TKey, TValue>();
        private readonly Func<TKey, TValue> _load;

        public KeyValueCache()
        {
        }

        public KeyValueCache(Func<TKey, TValue> load)
        {
            _load = load;
        }

        public virtual TValue LoadItem(TKey key)
        {
            return _load(key);
        }

        public virtual TValue GetItem(TKey key)
        {
            lock (CachedItems)
            {
                if (!CachedItems.TryGetValue(key, out var value))
                {
                    // A null or default result is cached too, so the item is not loaded again
                    // until RemoveFromCache or Clear drops it.
                    value = LoadItem(key);
                    CachedItems.Add(key, value);
                }

                return value;
            }
        }

        public void RemoveFromCache(TKey key)
        {
            lock (CachedItems)
            {
                CachedItems.Remove(key);
            }
        }

        public void Clear()
        {
            lock (CachedItems)
            {
                CachedItems.Clear();
            }
        }
    }
}

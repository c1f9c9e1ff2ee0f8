/*
 * Caches values made by a creator function, keyed by TKey, for use across threads. Get reads the
 * current dictionary without locking. On a miss, AddValue calls the creator and then, under a
 * lock, publishes a new copy of the dictionary that holds the added key. A dictionary that readers
 * can see is never changed afterward.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private readonly object _lock = new object();
        private Dictionary<TKey, TValue> _store;
        private readonly Func<TKey, TValue> _creator;

        /// <summary>
        /// A null creator throws at once rather than on the first miss.
        /// </summary>
        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
                throw new ArgumentNullException("creator");

            _creator = creator;
        }

        public TValue Get(TKey key)
        {
            if (_store == null)
                return AddValue(key);

            TValue value;
            if (!_store.TryGetValue(key, out value))
            {
                return AddValue(key);
            }

            return value;
        }

        private TValue AddValue(TKey key)
        {
            // The creator runs outside the lock, so two threads missing the same key may both call
            // it.
            TValue value = _creator(key);

            lock (_lock)
            {
                if (_store == null)
                {
                    // Filled before it is published, as below, so a reader never sees it change.
                    _store = new Dictionary<TKey, TValue> { { key, value } };
                }
                else
                {
                    // double check locking
                    TValue checkValue;
                    // If another thread stored the key first, its value is returned and this one
                    // is dropped, so every caller gets the same value.
                    if (_store.TryGetValue(key, out checkValue))
                        return checkValue;

                    // Each add copies the whole dictionary, so its cost grows with the number of
                    // entries.
                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
                    newStore[key] = value;

                    _store = newStore;
                }

                return value;
            }
        }
    }
}

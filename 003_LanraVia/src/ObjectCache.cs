using System;
using System.Collections.Concurrent;

namespace LanraVia
{
    /// <summary>
    /// A thread-safe cache of at most MaxItems entries; adding beyond that drops the entries
    /// added first.
    /// </summary>
    public class ObjectCache<T0, T1> : ConcurrentDictionary<T0, T1>, IDisposable
    {
        readonly ConcurrentQueue<T0> _order = new ConcurrentQueue<T0>();

        public ObjectCache()
            : this(int.MaxValue, null)
        {
        }

        public ObjectCache(int maxItems, string name)
        {
            MaxItems = maxItems;
            Name = name;
        }

        public int MaxItems { get; }

        public string Name { get; }

        /// <summary>
        /// Adds or replaces the entry, then drops the oldest entries while there are too many.
        /// </summary>
        public void AddItem(T0 key, T1 value)
        {
            if (key == null)
                return;
            bool isNew = !ContainsKey(key);
            this[key] = value;
            if (isNew)
                _order.Enqueue(key);

            while (Count > MaxItems && _order.TryDequeue(out T0 oldest))
                TryRemove(oldest, out _);
        }

        /// <summary>
        /// The entry of the key, or the default when there is none.
        /// </summary>
        public T1 GetItem(T0 key)
        {
            return key != null && TryGetValue(key, out T1 value) ? value : default(T1);
        }

        public void RemoveItem(T0 key)
        {
            if (key != null)
                TryRemove(key, out _);
        }

        /// <summary>
        /// Disposes the entries that can be disposed and empties the cache.
        /// </summary>
        public void Dispose()
        {
            foreach (var value in Values)
                (value as IDisposable)?.Dispose();
            Clear();
            while (_order.TryDequeue(out _))
            {
            }
        }
    }
}

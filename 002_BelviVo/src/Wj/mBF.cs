using System;
using System.Collections.Concurrent;

namespace Wj
{
    /// <summary>
    /// Cache of values made once per key; M6u is the shared instance.
    /// </summary>
    public class mBF
    {
        private readonly ConcurrentDictionary<object, object> _values = new ConcurrentDictionary<object, object>();

        public static mBF M6u { get; } = new mBF();

        public TValue O6X<TKey, TValue>(Func<TKey, TValue> create, TKey key)
        {
            return (TValue)_values.GetOrAdd(key, k => create((TKey)k));
        }
    }
}

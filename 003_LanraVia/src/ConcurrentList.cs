using System;
using System.Collections;
using System.Collections.Generic;

namespace LanraVia
{
    /// <summary>
    /// A list whose methods may be called from several threads; enumerating walks a copy.
    /// </summary>
    public class ConcurrentList<T> : IEnumerable<T>
    {
        readonly object _lock = new object();
        List<T> _list = new List<T>();

        public int Count
        {
            get
            {
                lock (_lock)
                    return _list.Count;
            }
        }

        public void Add(T item)
        {
            lock (_lock)
                _list.Add(item);
        }

        public void Insert(int index, T item)
        {
            lock (_lock)
                _list.Insert(Math.Max(0, Math.Min(index, _list.Count)), item);
        }

        public bool Remove(T item)
        {
            lock (_lock)
                return _list.Remove(item);
        }

        public void Clear()
        {
            lock (_lock)
                _list.Clear();
        }

        public void Sort(Comparison<T> comparison)
        {
            lock (_lock)
                _list.Sort(comparison);
        }

        /// <summary>
        /// Takes the first item out; false when the list is empty.
        /// </summary>
        public bool TryTake(out T item)
        {
            lock (_lock)
            {
                if (_list.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = _list[0];
                _list.RemoveAt(0);
                return true;
            }
        }

        /// <summary>
        /// A copy of the items, safe to walk while others change the list.
        /// </summary>
        public List<T> SaveList()
        {
            lock (_lock)
                return new List<T>(_list);
        }

        /// <summary>
        /// Replaces the items with those given.
        /// </summary>
        public void Recreate(IEnumerable<T> items)
        {
            var list = new List<T>(items);
            lock (_lock)
                _list = list;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return SaveList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

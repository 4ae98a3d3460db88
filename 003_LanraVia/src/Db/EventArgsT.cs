using System;

namespace LanraVia.Db
{
    /// <summary>
    /// Event arguments carrying one value.
    /// </summary>
    public class EventArgsT<T> : EventArgs
    {
        public EventArgsT(T a_value)
        {
            Value = a_value;
        }

        public T Value { get; }
    }
}

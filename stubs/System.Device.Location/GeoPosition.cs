// Replacement for GeoPosition<T> of System.Device.Location (.NET Framework only).
using System;

namespace System.Device.Location
{
    public class GeoPosition<T>
    {
        public GeoPosition(DateTimeOffset timestamp, T position)
        {
            Timestamp = timestamp;
            Location = position;
        }

        public T Location { get; }
        public DateTimeOffset Timestamp { get; }
    }
}

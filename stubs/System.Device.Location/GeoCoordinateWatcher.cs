// Device stand-in for GeoCoordinateWatcher of System.Device.Location (.NET Framework only): there
// is no location source, so it never starts and never reports a position or a status.
using System;

namespace System.Device.Location
{
    public enum GeoPositionAccuracy
    {
        Default,
        High
    }

    public enum GeoPositionPermission
    {
        Unknown,
        Granted,
        Denied
    }

    public class GeoCoordinateWatcher
    {
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
        }

        public GeoPositionPermission Permission => GeoPositionPermission.Unknown;

        public double MovementThreshold { get; set; }

        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged
        {
            add { }
            remove { }
        }

        public bool TryStart(bool suppressPermissionPrompt, TimeSpan timeout)
        {
            return false;
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}

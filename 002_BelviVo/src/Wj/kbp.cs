/*
 * Converts between Windows.Devices.Geolocation types and LanraVia.Geo.Coordinate. wCj and FCu turn
 * a Geoposition or Geocoordinate into a Coordinate that carries a UTC time and accuracy, plus
 * heading and speed when these are reported. oCO and fCq go the other way, building a Geopoint or
 * BasicGeoposition from a Coordinate's latitude, longitude and altitude. QCY maps a Geopoint to a
 * Coordinate with no time or accuracy. Every argument is typed object and cast by a helper, so
 * passing the wrong runtime type throws InvalidCastException.
 */
using Windows.Devices.Geolocation;
using Coordinate = LanraVia.Geo.Coordinate;

namespace Wj
{
    /// <summary>
    /// Holds no state; every member except the constructor is static.
    /// </summary>
    internal class kbp
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Coordinate wCj(object a)
        {
            // Unwraps Geoposition.Coordinate and passes that Geocoordinate on to FCu.
            return FCu(GetCoordinate(a));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Coordinate FCu(object a)
        {
            System.Nullable<double> value;
            // Latitude and longitude go through GetPoint, while altitude casts and reads Point
            // directly; both paths read the same Geopoint.
            double latitude = GetPosition(GetPoint(a)).Latitude;
            double longitude = GetPosition(GetPoint(a)).Longitude;
            double altitude = GetPosition(((Geocoordinate)a).Point).Altitude;
            // f and g fill the fifth and sixth constructor arguments with zero.
            double f = 0;
            double g = 0;
            // DateTimeOffset.DateTime drops the offset and has Kind Unspecified, so
            // ToUniversalTime converts it as if it were local time.
            System.DateTime time = GetTimestamp(a).DateTime;
            // Accuracy is passed through unchanged, and the last two arguments are zero.
            Coordinate coordinate = new Coordinate(latitude, longitude, altitude, f, g, time.ToUniversalTime(), ((Geocoordinate)a).Accuracy, 0, 0);

            // Heading is nullable, and a null or NaN value leaves Course as the constructor set
            // it.
            value = ((Geocoordinate)a).Heading;
            if (value.HasValue && !IsNaN(value.Value))
            {
                SetCourse(coordinate, value.Value);
            }

            value = ((Geocoordinate)a).Speed;
            if (value.HasValue && !IsNaN(value.Value))
            {
                // Geocoordinate.Speed is in metres per second, so multiplying by 3.6 gives km/h;
                // for example, 10 m/s becomes 36. A null or NaN speed is skipped.
                SetSpeed(coordinate, value.Value * 3.6);
            }

            return coordinate;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Geopoint oCO(object a)
        {
            // A default BasicGeoposition starts with every field at zero before all three are
            // assigned. The Geopoint is built without an explicit altitude reference system.
            BasicGeoposition position = default;
            position.Altitude = GetAltitude(a);
            position.Latitude = GetLatitude(a);
            position.Longitude = GetLongitude(a);
            return new Geopoint(position);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static BasicGeoposition fCq(object a)
        {
            // Builds the same struct as oCO but returns it without wrapping it in a Geopoint.
            BasicGeoposition d = default;
            d.Altitude = GetAltitude(a);
            d.Latitude = GetLatitude(a);
            d.Longitude = GetLongitude(a);
            return d;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Coordinate QCY(object a)
        {
            // Altitude is used only when the point's reference system is specified; otherwise it
            // becomes 0. Time is default(DateTime), and accuracy and the other numeric fields are
            // zero.
            return new Coordinate(((Geopoint)a).Position.Latitude, ((Geopoint)a).Position.Longitude, GetAltitudeReferenceSystem(a) == AltitudeReferenceSystem.Unspecified ? 0 : GetPosition(a).Altitude, 0, 0, default(System.DateTime), 0, 0, 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public kbp()
        {
            // Sets no state; it only calls Initialize.
            Initialize();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCoordinate(object a)
        {
            return ((Geoposition)a).Coordinate;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPoint(object a)
        {
            return ((Geocoordinate)a).Point;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static BasicGeoposition GetPosition(object a)
        {
            return ((Geopoint)a).Position;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.DateTimeOffset GetTimestamp(object a)
        {
            return ((Geocoordinate)a).Timestamp;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNaN(double a)
        {
            // NaN here marks a heading or speed that the device did not measure.
            return double.IsNaN(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCourse(object a, double b)
        {
            ((Coordinate)a).Course = b;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetSpeed(object a, double b)
        {
            ((Coordinate)a).Speed = b;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double GetAltitude(object a)
        {
            return ((Coordinate)a).Altitude;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double GetLatitude(object a)
        {
            return ((Coordinate)a).Latitude;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double GetLongitude(object a)
        {
            return ((Coordinate)a).Longitude;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static AltitudeReferenceSystem GetAltitudeReferenceSystem(object a)
        {
            return ((Geopoint)a).AltitudeReferenceSystem;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            // Shares the RJo.KP9YRz call with the constructors of MJ5.
            RJo.KP9YRz();
        }
    }
}

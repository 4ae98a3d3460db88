// Replacement for GeoCoordinate of System.Device.Location (.NET Framework only): a position with
// its accuracy, speed and course, and the great-circle distance to another position.
using System;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        private const double EarthRadiusMeters = 6376500.0;

        public static readonly GeoCoordinate Unknown = new GeoCoordinate();

        public GeoCoordinate()
            : this(double.NaN, double.NaN)
        {
        }

        public GeoCoordinate(double latitude, double longitude)
            : this(latitude, longitude, double.NaN)
        {
        }

        public GeoCoordinate(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double HorizontalAccuracy { get; set; } = double.NaN;
        public double VerticalAccuracy { get; set; } = double.NaN;
        public double Speed { get; set; } = double.NaN;
        public double Course { get; set; } = double.NaN;

        public bool IsUnknown => double.IsNaN(Latitude) || double.IsNaN(Longitude);

        /// <summary>
        /// Haversine distance in metres on a sphere of the radius the framework uses.
        /// </summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            if (IsUnknown || other.IsUnknown)
                throw new ArgumentException("Latitude or longitude is not a number.");
            double dLat = (other.Latitude - Latitude) * Math.PI / 180;
            double dLon = (other.Longitude - Longitude) * Math.PI / 180;
            double a = Math.Pow(Math.Sin(dLat / 2), 2)
                + Math.Cos(Latitude * Math.PI / 180) * Math.Cos(other.Latitude * Math.PI / 180) * Math.Pow(Math.Sin(dLon / 2), 2);
            return EarthRadiusMeters * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}

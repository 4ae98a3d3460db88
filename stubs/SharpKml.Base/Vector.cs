// Replacement for Vector of SharpKml.Base: a KML coordinate in degrees, with an optional altitude.
using System.Globalization;

namespace SharpKml.Base
{
    public class Vector
    {
        public Vector(double latitude, double longitude, double? altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public double? Altitude { get; }

        /// <summary>
        /// KML writes "longitude,latitude[,altitude]".
        /// </summary>
        internal static Vector Parse(string tuple)
        {
            string[] parts = tuple.Split(',');
            return new Vector(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[0], CultureInfo.InvariantCulture),
                parts.Length > 2 ? double.Parse(parts[2], CultureInfo.InvariantCulture) : (double?)null);
        }

        public override string ToString()
        {
            string text = Longitude.ToString(CultureInfo.InvariantCulture) + "," + Latitude.ToString(CultureInfo.InvariantCulture);
            return Altitude.HasValue ? text + "," + Altitude.Value.ToString(CultureInfo.InvariantCulture) : text;
        }
    }
}

// Replacement for LatLong of MapsforgeSharp.Core.Model: a geographic position in degrees.
namespace MapsforgeSharp.Core.Model
{
    public class LatLong
    {
        public LatLong(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }
}

// Replacement for BoundingBox of MapsforgeSharp.Core.Model: a latitude/longitude rectangle.
namespace MapsforgeSharp.Core.Model
{
    public class BoundingBox
    {
        public BoundingBox(double minLatitude, double minLongitude, double maxLatitude, double maxLongitude)
        {
            MinLatitude = minLatitude;
            MinLongitude = minLongitude;
            MaxLatitude = maxLatitude;
            MaxLongitude = maxLongitude;
        }

        public double MinLatitude { get; }
        public double MinLongitude { get; }
        public double MaxLatitude { get; }
        public double MaxLongitude { get; }
    }
}

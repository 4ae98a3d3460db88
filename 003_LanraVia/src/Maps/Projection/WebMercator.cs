using LanraVia.Geo;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// The web mercator: the area it covers (latitudes up to ±85.05113°) and its projection to
    /// metres.
    /// </summary>
    public class WebMercator : LocationArea, IMapProjection
    {
        public const double MaxLatitude = 85.0511287798066;

        readonly Proj4 _proj = new Proj4(SegmentExtensions.PROJ_WEBMERCATOR);

        WebMercator()
            : base(MaxLatitude, -180, -MaxLatitude, 180)
        {
        }

        /// <summary>
        /// A new web mercator world, as area and as projection.
        /// </summary>
        public static WebMercator World => new WebMercator();

        public string Id { get; set; } = "webmercator";

        public LocationArea ValidGeoArea { get; set; } = new LocationArea(MaxLatitude, -180, -MaxLatitude, 180);

        public void LatLon2XY(double latitude, double longitude, out double x, out double y)
        {
            _proj.LatLon2XY(latitude, longitude, out x, out y);
        }

        public Coordinate XY2LatLon(double x, double y)
        {
            return _proj.XY2LatLon(x, y);
        }

        public bool IsSame(IMapProjection other)
        {
            return other is WebMercator || (other is Proj4 p && p.Parameters == SegmentExtensions.PROJ_WEBMERCATOR);
        }
    }
}

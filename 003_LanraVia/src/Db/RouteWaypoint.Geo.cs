using LanraVia.Geo;
using SQLite;

namespace LanraVia.Db
{
    public partial class RouteWaypoint
    {
        [Ignore]
        public Coordinate Coordinate
        {
            get => new Coordinate(Lat, Lon) { Altitude = Alt, Course = Course };
            set
            {
                Lat = value.Latitude;
                Lon = value.Longitude;
                Alt = value.Altitude;
            }
        }
    }
}

using LanraVia.Geo;
using SQLite;

namespace LanraVia.Db
{
    public partial class Trackpoint
    {
        [Ignore]
        public Coordinate Coordinate
        {
            get => new Coordinate(Lat, Lon) { Altitude = Alt };
            set
            {
                Lat = value.Latitude;
                Lon = value.Longitude;
                Alt = value.Altitude;
            }
        }
    }
}

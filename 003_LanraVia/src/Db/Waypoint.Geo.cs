using LanraVia.Geo;
using SQLite;

namespace LanraVia.Db
{
    public partial class Waypoint
    {
        public Waypoint(string a_source, string a_name, string a_info, Coordinate a_coordinate, int a_idCat, bool a_stampNow)
        {
            Source = a_source;
            Name = a_name;
            Info = a_info;
            Coordinate = a_coordinate;
            IdCat = a_idCat;
            if (a_stampNow)
                Datetime = System.DateTime.UtcNow;
        }

        [Ignore]
        public Coordinate Coordinate
        {
            get => new Coordinate(Lat, Lon) { Altitude = Alt, Datetime = Datetime };
            set
            {
                Lat = value.Latitude;
                Lon = value.Longitude;
                Alt = value.Altitude;
            }
        }
    }
}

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

        [Ignore]
        public Coordinate Location
        {
            get => Coordinate;
            set => Coordinate = value;
        }

        /// <summary>
        /// The marker of the GPS position: a location named after the table of locations, made
        /// without a source.
        /// </summary>
        [Ignore]
        public bool IsGps => Source == null && Name == DefaultDbs.GetTableName(DefaultDbs.TableType.MyLocations);
    }
}

using LanraVia.Db;

namespace LanraVia.Geo
{
    public partial class Coordinate
    {
        /// <summary>
        /// A waypoint at this position.
        /// </summary>
        public Waypoint ToWp(string name = null)
        {
            return new Waypoint { Name = name, Lat = Latitude, Lon = Longitude, Alt = Altitude };
        }
    }
}

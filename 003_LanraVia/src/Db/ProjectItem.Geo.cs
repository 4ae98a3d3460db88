using LanraVia.Geo;
using SQLite;

namespace LanraVia.Db
{
    public partial class ProjectItem
    {
        /// <summary>
        /// The center of the map window (first map of a window only).
        /// </summary>
        [Ignore]
        public Coordinate Coordinate
        {
            get => new Coordinate(Lat, Lon);
            set
            {
                Lat = value.Latitude;
                Lon = value.Longitude;
            }
        }
    }
}

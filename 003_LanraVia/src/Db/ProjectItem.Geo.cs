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

        /// <summary>
        /// The place of the cursor (the item of a window that keeps it); null when it has none.
        /// </summary>
        [Ignore]
        public Coordinate Cursor
        {
            get => Lat == 0 && Lon == 0 ? null : Coordinate;
            set
            {
                if (value != null)
                    Coordinate = value;
            }
        }
    }
}

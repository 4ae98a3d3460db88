using System.Collections.Generic;
using LanraVia.Db;

namespace LanraVia.Geo
{
    public partial class LocationArea
    {
        /// <summary>
        /// The bounding box of the points; not defined when there are none.
        /// </summary>
        public LocationArea(List<IMarkPoint> points)
            : this()
        {
            foreach (var p in points)
                Join(new LocationArea(p.Lat, p.Lon, p.Lat, p.Lon));
        }
    }
}

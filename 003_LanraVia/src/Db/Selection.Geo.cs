using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Db
{
    public partial class Selection
    {
        /// <summary>
        /// The area of all records, null when none has one.
        /// </summary>
        public LocationArea BoundingBox
        {
            get
            {
                LocationArea result = null;
                foreach (var area in this.Select(m => m.BoundingBox ?? PointArea(m)).Where(a => a != null))
                {
                    if (result == null)
                        result = area.Clone();
                    else
                        result.Join(area);
                }
                return result;
            }
        }

        private static LocationArea PointArea(IMarkEx a_markex)
        {
            return a_markex.Mark is IMarkPoint p ? new LocationArea { North = p.Lat, South = p.Lat, West = p.Lon, East = p.Lon } : null;
        }

        /// <summary>
        /// The widest area of the records (maps: all they can show).
        /// </summary>
        public LocationArea GetMaximumExtent()
        {
            LocationArea result = null;
            foreach (var m in this)
            {
                var area = m.Mark is MapItem map ? map.GetMaximumExtent(0) : m.BoundingBox ?? PointArea(m);
                if (area == null)
                    continue;
                if (result == null)
                    result = area.Clone();
                else
                    result.Join(area);
            }
            return result;
        }

        public Coordinate Center => BoundingBox?.Center;

        /// <summary>
        /// Points without a position (0, 0) get the coordinate; true when any did.
        /// </summary>
        public bool ApplyCoordinateIfEmpty(Coordinate a_coordinate)
        {
            bool applied = false;
            foreach (var p in this.Select(m => m.Mark).OfType<IMarkPoint>().Where(p => p.Lat == 0 && p.Lon == 0))
            {
                p.Lat = a_coordinate.Latitude;
                p.Lon = a_coordinate.Longitude;
                applied = true;
            }
            return applied;
        }

        /// <summary>
        /// The position of the first record (its first point).
        /// </summary>
        public Coordinate Startpoint => (MarkFirstItem as IMarkPoint)?.Coordinate ?? (MarkExFirstItem?.FirstPoint()?.Mark as IMarkPoint)?.Coordinate;
    }
}

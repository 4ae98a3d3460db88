using System;
using LanraVia.Geo;
using static LanraVia.Geo.Units;

namespace LanraVia.Maps.Projection
{
    public static class ProjectionExtensions
    {
        /// <summary>
        /// The bounding box in the projection's x/y of a degree area, from its corners and edge
        /// middles (x west to east, y south to north).
        /// </summary>
        public static LocationArea ProjectedArea(IMapProjection projection, LocationArea area)
        {
            var result = new LocationArea();
            foreach (var c in new[] { area.Northwest, area.NortCenter, area.Northeast, area.EastCenter, area.Southeast, area.SouthCenter, area.Southwest, area.WestCenter })
            {
                projection.LatLon2XY(c.Latitude, c.Longitude, out double x, out double y);
                if (!double.IsNaN(x) && !double.IsNaN(y) && !double.IsInfinity(x) && !double.IsInfinity(y))
                    result.Join(new LocationArea(y, x, y, x));
            }
            result.Unit = eUnits.METER;
            result.Level = area.Level;
            return result;
        }
    }
}

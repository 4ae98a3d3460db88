using LanraVia.Geo;

namespace LanraVia.Db
{
    public partial class MapItem
    {
        /// <summary>
        /// The area the map covers, widened by a_margin degrees on each side.
        /// </summary>
        public LocationArea Area(double a_margin)
        {
            var area = new LocationArea { North = AreaNorth, South = AreaSouth, West = AreaWest, East = AreaEast };
            if (a_margin != 0)
                area.ExpandDegree(a_margin);
            return area;
        }

        public void SetArea(LocationArea a_area)
        {
            AreaNorth = a_area.North;
            AreaSouth = a_area.South;
            AreaWest = a_area.West;
            AreaEast = a_area.East;
        }

        /// <summary>
        /// The widest area the map can show: the world for online maps, else its area.
        /// </summary>
        public LocationArea GetMaximumExtent(double a_margin)
        {
            if (IsOnlineMap || (AreaNorth == 0 && AreaSouth == 0 && AreaWest == 0 && AreaEast == 0))
                return new LocationArea { North = 85, South = -85, West = -180, East = 180 };
            return Area(a_margin);
        }
    }
}

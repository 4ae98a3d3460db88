using System.Collections.Generic;
using LanraVia.Geo;

namespace LanraVia.Db
{
    /// <summary>
    /// Coordinates in their order (corners of an area, points of a line).
    /// </summary>
    public class CoordinateList : List<Coordinate>
    {
    }
}

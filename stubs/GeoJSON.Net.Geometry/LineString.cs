// Replacement for LineString of GeoJSON.Net.Geometry: a line through its positions.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GeoJSON.Net.Geometry
{
    public class LineString : IGeometryObject
    {
        public LineString(IEnumerable<IPosition> coordinates)
        {
            Coordinates = new List<IPosition>(coordinates).AsReadOnly();
        }

        public ReadOnlyCollection<IPosition> Coordinates { get; }
    }
}

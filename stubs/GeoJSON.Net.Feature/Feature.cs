// Replacement for Feature of GeoJSON.Net.Feature: a geometry with its properties.
using System.Collections.Generic;
using GeoJSON.Net.Geometry;

namespace GeoJSON.Net.Feature
{
    public class Feature
    {
        public Feature(IGeometryObject geometry, IDictionary<string, object> properties)
        {
            Geometry = geometry;
            Properties = properties;
        }

        public IGeometryObject Geometry { get; }
        public IDictionary<string, object> Properties { get; }
    }
}

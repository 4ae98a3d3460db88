// Replacement for FeatureCollection of GeoJSON.Net.Feature: a list of features.
using System.Collections.Generic;

namespace GeoJSON.Net.Feature
{
    public class FeatureCollection
    {
        public List<Feature> Features { get; } = new List<Feature>();
    }
}

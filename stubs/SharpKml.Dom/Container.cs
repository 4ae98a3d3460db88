// Replacement for Container of SharpKml.Dom: a feature holding other features.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public abstract class Container : Feature
    {
        private readonly List<Feature> _features = new List<Feature>();

        public IEnumerable<Feature> Features => _features;

        public void AddFeature(Feature feature)
        {
            _features.Add(feature);
        }

        internal override void Read(XElement xml)
        {
            base.Read(xml);
            _features.AddRange(xml.Elements().Select(Parser.Create).OfType<Feature>());
        }

        internal XElement ToXml(string name)
        {
            return ToXml(name, _features.Select(f => f.ToXml()));
        }
    }
}

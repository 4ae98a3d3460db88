// Replacement for MultipleGeometry of SharpKml.Dom: the KML MultiGeometry, a geometry made of
// geometries.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class MultipleGeometry : Geometry
    {
        private readonly List<Geometry> _geometry = new List<Geometry>();

        public IEnumerable<Geometry> Geometry => _geometry;

        public void AddGeometry(Geometry geometry)
        {
            _geometry.Add(geometry);
        }

        internal override void Read(XElement xml)
        {
            _geometry.AddRange(xml.Elements().Select(Parser.Create).OfType<Geometry>());
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "MultiGeometry", _geometry.Select(g => g.ToXml()));
        }
    }
}

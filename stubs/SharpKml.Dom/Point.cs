// Replacement for Point of SharpKml.Dom: a geometry of one coordinate.
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class Point : Geometry
    {
        public Vector Coordinate { get; set; }

        internal override void Read(XElement xml)
        {
            Coordinate = CoordinateCollection.Parse(ChildValue(xml, "coordinates")).FirstOrDefault();
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "Point", new XElement(Kml22 + "coordinates", Coordinate?.ToString()));
        }
    }
}

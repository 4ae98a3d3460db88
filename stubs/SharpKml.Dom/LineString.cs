// Replacement for LineString of SharpKml.Dom: a geometry of a line through coordinates.
using System.Xml.Linq;

namespace SharpKml.Dom
{
    public class LineString : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }

        public bool? Tessellate { get; set; }

        internal override void Read(XElement xml)
        {
            string tessellate = ChildValue(xml, "tessellate")?.Trim();
            if (tessellate != null)
                Tessellate = tessellate == "1" || tessellate == "true";
            Coordinates = CoordinateCollection.Parse(ChildValue(xml, "coordinates"));
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "LineString",
                Tessellate.HasValue ? new XElement(Kml22 + "tessellate", Tessellate.Value ? "1" : "0") : null,
                new XElement(Kml22 + "coordinates", Coordinates?.ToString()));
        }
    }
}

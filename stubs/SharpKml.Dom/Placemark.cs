// Replacement for Placemark of SharpKml.Dom: a feature with a geometry.
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override void Read(XElement xml)
        {
            base.Read(xml);
            Geometry = xml.Elements().Select(Parser.Create).OfType<Geometry>().FirstOrDefault();
        }

        internal override XElement ToXml()
        {
            return ToXml("Placemark", Geometry?.ToXml());
        }
    }
}

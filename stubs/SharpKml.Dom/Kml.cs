// Replacement for Kml of SharpKml.Dom: the root element, holding one feature.
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class Kml : Element
    {
        public Feature Feature { get; set; }

        internal override void Read(XElement xml)
        {
            Feature = xml.Elements().Select(Parser.Create).OfType<Feature>().FirstOrDefault();
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "kml", Feature?.ToXml());
        }
    }
}

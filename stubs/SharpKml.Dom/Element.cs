// Replacement for Element of SharpKml.Dom: the base of the KML elements, each read from and
// written to KML 2.2 XML.
using System.Linq;
using System.Xml.Linq;

namespace SharpKml.Dom
{
    public abstract class Element
    {
        internal static readonly XNamespace Kml22 = "http://www.opengis.net/kml/2.2";

        internal abstract void Read(XElement xml);

        internal abstract XElement ToXml();

        internal static string ChildValue(XElement xml, string name)
        {
            return xml.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
        }
    }
}

// Replacement for Parser of SharpKml.Base: reads KML text into the Dom elements that
// SharpKml.Dom replaces here; elements of other kinds are skipped. Names are matched without
// their namespace.
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Base
{
    public class Parser
    {
        public Element Root { get; private set; }

        public void ParseString(string xml, bool namespaces)
        {
            Root = Create(XElement.Parse(xml));
        }

        internal static Element Create(XElement xml)
        {
            Element element;
            switch (xml.Name.LocalName)
            {
                case "kml": element = new Kml(); break;
                case "Document": element = new Document(); break;
                case "Folder": element = new Folder(); break;
                case "Placemark": element = new Placemark(); break;
                case "Point": element = new Point(); break;
                case "LineString": element = new LineString(); break;
                case "MultiGeometry": element = new MultipleGeometry(); break;
                case "Style": element = new Style(); break;
                case "StyleMap": element = new StyleMapCollection(); break;
                default: return null;
            }
            element.Read(xml);
            return element;
        }
    }
}

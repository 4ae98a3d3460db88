// Replacement for Document of SharpKml.Dom: the container most KML files keep their features in.
using System.Xml.Linq;

namespace SharpKml.Dom
{
    public class Document : Container
    {
        internal override XElement ToXml()
        {
            return ToXml("Document");
        }
    }
}

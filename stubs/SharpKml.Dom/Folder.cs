// Replacement for Folder of SharpKml.Dom.
using System.Xml.Linq;

namespace SharpKml.Dom
{
    public class Folder : Container
    {
        internal override XElement ToXml()
        {
            return ToXml("Folder");
        }
    }
}

// Replacement for Style of SharpKml.Dom: the icon and line style of a feature.
using System.Linq;
using System.Xml.Linq;

namespace SharpKml.Dom
{
    public class Style : StyleSelector
    {
        public IconStyle Icon { get; set; }

        public LineStyle Line { get; set; }

        internal override void Read(XElement xml)
        {
            Id = (string)xml.Attribute("id");
            Icon = Sub<IconStyle>(xml, "IconStyle");
            Line = Sub<LineStyle>(xml, "LineStyle");
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "Style", Id == null ? null : new XAttribute("id", Id), Icon?.ToXml(), Line?.ToXml());
        }

        private static T Sub<T>(XElement xml, string name) where T : Element, new()
        {
            XElement child = xml.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            if (child == null)
                return null;
            var style = new T();
            style.Read(child);
            return style;
        }
    }
}

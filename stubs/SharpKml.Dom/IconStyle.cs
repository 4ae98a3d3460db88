// Replacement for IconStyle of SharpKml.Dom: the colour and image of a point's icon.
using System;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class IconStyle : Element
    {
        public Color32? Color { get; set; }

        public IconLink Icon { get; set; }

        internal override void Read(XElement xml)
        {
            string color = ChildValue(xml, "color");
            if (color != null)
                Color = Color32.Parse(color);
            XElement icon = xml.Elements().FirstOrDefault(e => e.Name.LocalName == "Icon");
            string href = icon == null ? null : ChildValue(icon, "href")?.Trim();
            if (href != null)
                Icon = new IconLink(new Uri(href, UriKind.RelativeOrAbsolute));
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "IconStyle",
                Color.HasValue ? new XElement(Kml22 + "color", Color.Value.ToString()) : null,
                Icon?.Href == null ? null : new XElement(Kml22 + "Icon", new XElement(Kml22 + "href", Icon.Href.OriginalString)));
        }

        public class IconLink : BasicLink
        {
            public IconLink(Uri href)
            {
                Href = href;
            }
        }
    }
}

// Replacement for LineStyle of SharpKml.Dom: the colour and width of a line.
using System.Globalization;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class LineStyle : Element
    {
        public Color32? Color { get; set; }

        public double? Width { get; set; }

        internal override void Read(XElement xml)
        {
            string color = ChildValue(xml, "color");
            if (color != null)
                Color = Color32.Parse(color);
            string width = ChildValue(xml, "width");
            if (width != null)
                Width = double.Parse(width, CultureInfo.InvariantCulture);
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "LineStyle",
                Color.HasValue ? new XElement(Kml22 + "color", Color.Value.ToString()) : null,
                Width.HasValue ? new XElement(Kml22 + "width", Width.Value.ToString(CultureInfo.InvariantCulture)) : null);
        }
    }
}

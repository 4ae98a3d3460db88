// Replacement for StyleMapCollection of SharpKml.Dom: the KML StyleMap, pairs of a style state
// and the URL of the style for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SharpKml.Dom
{
    public class StyleMapCollection : StyleSelector, IEnumerable<Pair>
    {
        private readonly List<Pair> _pairs = new List<Pair>();

        public void Add(Pair pair)
        {
            _pairs.Add(pair);
        }

        public IEnumerator<Pair> GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override void Read(XElement xml)
        {
            Id = (string)xml.Attribute("id");
            foreach (XElement pair in xml.Elements().Where(e => e.Name.LocalName == "Pair"))
            {
                string key = ChildValue(pair, "key")?.Trim();
                string styleUrl = ChildValue(pair, "styleUrl")?.Trim();
                _pairs.Add(new Pair
                {
                    State = key == "normal" ? StyleState.Normal : key == "highlight" ? StyleState.Highlight : (StyleState?)null,
                    StyleUrl = styleUrl == null ? null : new Uri(styleUrl, UriKind.RelativeOrAbsolute)
                });
            }
        }

        internal override XElement ToXml()
        {
            return new XElement(Kml22 + "StyleMap", Id == null ? null : new XAttribute("id", Id),
                _pairs.Select(p => new XElement(Kml22 + "Pair",
                    p.State.HasValue ? new XElement(Kml22 + "key", p.State == StyleState.Normal ? "normal" : "highlight") : null,
                    p.StyleUrl == null ? null : new XElement(Kml22 + "styleUrl", p.StyleUrl.OriginalString))));
        }
    }
}

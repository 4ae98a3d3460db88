// Replacement for Feature of SharpKml.Dom: a named KML feature with its description, style URL
// and inline styles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public abstract class Feature : Element
    {
        private readonly List<StyleSelector> _styles = new List<StyleSelector>();

        public string Name { get; set; }

        public Description Description { get; set; }

        public Uri StyleUrl { get; set; }

        public IEnumerable<StyleSelector> Styles => _styles;

        public void AddStyle(StyleSelector style)
        {
            _styles.Add(style);
        }

        internal override void Read(XElement xml)
        {
            Name = ChildValue(xml, "name");
            string description = ChildValue(xml, "description");
            if (description != null)
                Description = new Description { Text = description };
            string styleUrl = ChildValue(xml, "styleUrl");
            if (styleUrl != null)
                StyleUrl = new Uri(styleUrl.Trim(), UriKind.RelativeOrAbsolute);
            _styles.AddRange(xml.Elements().Where(e => e.Name.LocalName == "Style" || e.Name.LocalName == "StyleMap").Select(Parser.Create).Cast<StyleSelector>());
        }

        /// <summary>
        /// The element with the feature's own children first, in KML's order, then the content.
        /// </summary>
        internal XElement ToXml(string name, object content)
        {
            return new XElement(Kml22 + name,
                Name == null ? null : new XElement(Kml22 + "name", Name),
                Description == null ? null : new XElement(Kml22 + "description", Description.Text),
                StyleUrl == null ? null : new XElement(Kml22 + "styleUrl", StyleUrl.OriginalString),
                _styles.Select(s => s.ToXml()),
                content);
        }
    }
}

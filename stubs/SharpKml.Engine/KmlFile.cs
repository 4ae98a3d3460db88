// Replacement for KmlFile of SharpKml.Engine: a KML document, with the styles that carry an id,
// saved as UTF-8 XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public class KmlFile
    {
        private KmlFile(Element root)
        {
            Root = root;
        }

        public Element Root { get; }

        public IEnumerable<StyleSelector> Styles => StylesOf(Root).Where(s => !string.IsNullOrEmpty(s.Id));

        public static KmlFile Create(Element root, bool duplicates)
        {
            return new KmlFile(root ?? throw new ArgumentNullException(nameof(root)));
        }

        public void Save(Stream stream)
        {
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                new XDocument(Root.ToXml()).Save(writer);
        }

        private static IEnumerable<StyleSelector> StylesOf(Element element)
        {
            if (element is Kml kml)
                return kml.Feature == null ? Enumerable.Empty<StyleSelector>() : StylesOf(kml.Feature);
            if (element is Container container)
                return container.Styles.Concat(container.Features.SelectMany(StylesOf));
            return element is Feature feature ? feature.Styles : Enumerable.Empty<StyleSelector>();
        }
    }
}

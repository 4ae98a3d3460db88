using System;
using System.Collections.Generic;
using System.Linq;
using SharpKml.Dom;
using StyleSelector = SharpKml.Dom.StyleSelector;

namespace Wj
{
    public partial class Sw8
    {
        /// <summary>
        /// The style a placemark's style URL names: a style map is followed to the style of its
        /// normal state (or its first pair), and the style is looked up among the document's
        /// styles by id. Null when the URL names none.
        /// </summary>
        private Style JEQ(Uri styleUrl, List<StyleSelector> localstyles, List<StyleSelector> globalstyles)
        {
            string id = StyleId(styleUrl);
            if (id == null)
            {
                return null;
            }
            StyleMapCollection map = globalstyles.OfType<StyleMapCollection>().FirstOrDefault(m => m.Id == id);
            if (map != null)
            {
                Pair pair = map.FirstOrDefault(p => p.State == StyleState.Normal) ?? map.FirstOrDefault();
                id = StyleId(pair?.StyleUrl);
            }
            return localstyles.OfType<Style>().FirstOrDefault(s => s.Id == id);
        }

        /// <summary>
        /// The id part of a style URL ("#id" or "file.kml#id").
        /// </summary>
        private static string StyleId(Uri styleUrl)
        {
            if (styleUrl == null)
            {
                return null;
            }
            string url = styleUrl.OriginalString;
            int hash = url.LastIndexOf('#');
            return hash >= 0 ? url.Substring(hash + 1) : url;
        }
    }
}

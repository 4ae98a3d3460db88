using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Qmv
{
    /// <summary>
    /// How objects with certain tags are drawn: the drawing instructions and the tags matched.
    /// </summary>
    public class Style
    {
        /// <summary>
        /// Tags by key.
        /// </summary>
        public class TagList : Dictionary<string, string>
        {
            /// <summary>
            /// The value of the key; null when missing.
            /// </summary>
            public object GetValue(string key)
            {
                return key != null && TryGetValue(key, out string value) ? value : null;
            }

            /// <summary>
            /// True when one of the keys is there.
            /// </summary>
            public bool Contains(IEnumerable<string> keys)
            {
                return keys.Any(ContainsKey);
            }
        }

        public List<SingleStyle> Styles { get; set; } = new List<SingleStyle>();

        public TagList Tags { get; set; } = new TagList();

        /// <summary>
        /// Set when the theme has no rule for the tags.
        /// </summary>
        public bool Unknown { get; set; }

        public bool HasAreas => Styles.Any(s => s.IsArea);

        /// <summary>
        /// Styles for points: symbols and labels.
        /// </summary>
        public bool HasNodeStyles => Styles.Any(s => s.IsPoi || s.IsLabel);

        public bool HasWayStyles => Styles.Any(s => s.IsLine || s.IsArea || s.IsPolylineText);

        /// <summary>
        /// Styles for raster tiles (a "tile" tag).
        /// </summary>
        public bool HasTileStyles => Tags.ContainsKey("tile");
    }
}

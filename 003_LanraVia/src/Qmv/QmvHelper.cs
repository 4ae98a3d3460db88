using System;
using System.Linq;

namespace LanraVia.Qmv
{
    public static class QmvHelper
    {
        /// <summary>
        /// The value of the key in tags written as "key=value" pairs separated by commas; null
        /// when missing.
        /// </summary>
        public static string GetTag(string tags, string key)
        {
            if (string.IsNullOrEmpty(tags) || string.IsNullOrEmpty(key))
                return null;
            foreach (var pair in tags.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                if (i > 0 && pair.Substring(0, i).Trim() == key)
                    return pair.Substring(i + 1).Trim();
            }
            return null;
        }

        /// <summary>
        /// The label of the point by the style's key: the tag of that key, or the point's name
        /// when the key is empty or "name".
        /// </summary>
        public static string GetLabelK(Poi poi, string k)
        {
            return Label(poi.Label, poi.Info, k);
        }

        public static string GetLabelK(Line line, string k)
        {
            return Label(line.Label, line.Info, k);
        }

        static string Label(string label, string tags, string k)
        {
            if (string.IsNullOrEmpty(k) || k == "name")
                return string.IsNullOrEmpty(label) ? GetTag(tags, "name") : label;
            return GetTag(tags, k);
        }

        /// <summary>
        /// The name of the line (its label or name tag), after the prefix; the prefix alone when
        /// the line has none.
        /// </summary>
        public static string BuildNameFromLabel(Line line, string prefix)
        {
            string name = Label(line.Label, line.Info, "name");
            return string.IsNullOrEmpty(name) ? prefix : prefix + name;
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using LanraVia.Files;

namespace LanraVia.Qmv
{
    /// <summary>
    /// A render theme in the Mapsforge XML form, read into rules (element, keys, values, zoom
    /// range) with their drawing instructions, matched against the tags of the objects of a map.
    /// </summary>
    public class RenderThemeEx
    {
        class Rule
        {
            public string Element = "any";
            public string[] Keys = { "*" };
            public string[] Values = { "*" };
            public float ZoomMin;
            public float ZoomMax = 32;
            public string Category;
            public readonly List<SingleStyle> Instructions = new List<SingleStyle>();
            public readonly List<Rule> Children = new List<Rule>();

            public bool Matches(Dictionary<string, string> tags, bool? isWay)
            {
                if ((Element == "node" && isWay == true) || (Element == "way" && isWay == false))
                    return false;
                bool valueAbsentAllowed = Values.Contains("~");
                bool anyKey = Keys.Contains("*");
                foreach (var key in Keys)
                {
                    if (anyKey)
                        return true;
                    if (tags.TryGetValue(key, out string value))
                    {
                        if (Values.Contains("*") || Values.Contains(value))
                            return true;
                    }
                    else if (valueAbsentAllowed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        readonly Dictionary<int, StyleTags> _styleTags;
        readonly ConcurrentDictionary<string, Style> _cache = new ConcurrentDictionary<string, Style>();
        readonly Dictionary<string, byte[]> _symbols = new Dictionary<string, byte[]>();
        List<Rule> _rules = new List<Rule>();
        Func<string, byte[]> _getSymbol;
        int _draworder;

        /// <summary>
        /// A theme for a map with these styles (ids and their tags).
        /// </summary>
        public RenderThemeEx(List<StyleTags> styleTags)
        {
            _styleTags = (styleTags ?? new List<StyleTags>()).GroupBy(s => s.Id).ToDictionary(g => g.Key, g => g.First());
        }

        public string Name { get; private set; }

        /// <summary>
        /// The map background (ARGB).
        /// </summary>
        public int? BackColor { get; private set; } = unchecked((int)0xFFF8F8F8);

        /// <summary>
        /// True when areas are drawn even under overlays.
        /// </summary>
        public bool OverlayRenderAreas { get; private set; }

        /// <summary>
        /// Every tag key the rules ask for.
        /// </summary>
        public HashSet<string> MapsforgeAllKeys { get; private set; } = new HashSet<string>();

        public static bool IsValidRendertheme(string xml)
        {
            return xml != null && xml.IndexOf("<rendertheme", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool IsValidTagmapping(string xml)
        {
            return xml != null && xml.IndexOf("<tag-mapping", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Reads the theme; symbols come from the theme's icons or, by the name the XML gives,
        /// from getSymbol.
        /// </summary>
        public void SetRenderTheme(RenderTheme theme, Func<string, byte[]> getSymbol)
        {
            _cache.Clear();
            _symbols.Clear();
            _rules = new List<Rule>();
            MapsforgeAllKeys = new HashSet<string>();
            _draworder = 0;
            _getSymbol = getSymbol;
            Name = theme?.Name;
            if (theme?.Icons != null)
                foreach (var icon in theme.Icons)
                    _symbols[icon.Key] = icon.Value;
            if (theme == null || !IsValidRendertheme(theme.Xml))
                return;

            var root = XDocument.Parse(theme.Xml).Root;
            string background = Attr(root, "map-background");
            if (background != null)
                BackColor = ParseColor(background);
            OverlayRenderAreas = Attr(root, "map-background-outside") != null;
            foreach (var rule in root.Elements().Where(e => e.Name.LocalName == "rule"))
                _rules.Add(ReadRule(rule));
        }

        static string Attr(XElement e, string name)
        {
            return e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        }

        static float Number(XElement e, string name, float fallback)
        {
            return float.TryParse(Attr(e, name), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : fallback;
        }

        /// <summary>
        /// "#RRGGBB" or "#AARRGGBB" as ARGB.
        /// </summary>
        static int ParseColor(string color)
        {
            string hex = color.TrimStart('#');
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return unchecked((int)0xFF000000);
            return unchecked((int)(hex.Length <= 6 ? 0xFF000000 | v : v));
        }

        Rule ReadRule(XElement e)
        {
            var rule = new Rule
            {
                Element = Attr(e, "e") ?? "any",
                Keys = (Attr(e, "k") ?? "*").Split('|'),
                Values = (Attr(e, "v") ?? "*").Split('|'),
                ZoomMin = Number(e, "zoom-min", 0),
                ZoomMax = Number(e, "zoom-max", 32),
                Category = Attr(e, "cat"),
            };
            foreach (var k in rule.Keys.Where(k => k != "*"))
                MapsforgeAllKeys.Add(k);

            foreach (var child in e.Elements())
            {
                if (child.Name.LocalName == "rule")
                {
                    rule.Children.Add(ReadRule(child));
                    continue;
                }
                var style = ReadInstruction(child);
                if (style == null)
                    continue;
                style.MinZoom = rule.ZoomMin;
                style.MaxZoom = rule.ZoomMax;
                style.Category = rule.Category;
                style.Draworder = _draworder++;
                rule.Instructions.Add(style);
                if (style.IsArea && Attr(child, "stroke") != null)
                    rule.Instructions.Add(new SingleStyle { Flagstyle = SingleStyle.FlagOutlinedArea, Color = ParseColor(Attr(child, "stroke")), Size = Number(child, "stroke-width", 1), MinZoom = rule.ZoomMin, MaxZoom = rule.ZoomMax, Draworder = _draworder++ });
            }
            return rule;
        }

        SingleStyle ReadInstruction(XElement e)
        {
            string stroke = Attr(e, "stroke");
            string fill = Attr(e, "fill");
            switch (e.Name.LocalName)
            {
                case "line":
                    return new SingleStyle
                    {
                        Flagstyle = SingleStyle.FlagLine,
                        Color = ParseColor(stroke ?? "#000000"),
                        Size = Number(e, "stroke-width", 1),
                        Dashes = Attr(e, "stroke-dasharray")?.Split(',').Select(d => (int)Math.Round(double.Parse(d, CultureInfo.InvariantCulture))).ToArray(),
                        Linecap = Attr(e, "stroke-linecap") == "butt" ? 0 : Attr(e, "stroke-linecap") == "square" ? 2 : 1,
                    };
                case "area":
                    return new SingleStyle { Flagstyle = SingleStyle.FlagFilledArea, Color = ParseColor(fill ?? "#000000") };
                case "caption":
                case "pathText":
                    return new SingleStyle
                    {
                        Flagstyle = e.Name.LocalName == "caption" ? SingleStyle.FlagLabel : SingleStyle.FlagPolylineText,
                        K = Attr(e, "k"),
                        Size = Number(e, "font-size", 10),
                        Color = ParseColor(fill ?? "#000000"),
                        Color2 = stroke == null ? (int?)null : ParseColor(stroke),
                        Size2 = Number(e, "stroke-width", 0),
                        Bold = (Attr(e, "font-style") ?? "").Contains("bold"),
                        Dy = Number(e, "dy", 0),
                    };
                case "symbol":
                case "lineSymbol":
                    string src = Attr(e, "src");
                    return new SingleStyle
                    {
                        Flagstyle = SingleStyle.FlagPoi,
                        ImageSrc = src,
                        Image = LoadSymbol(src),
                        Size = Number(e, "symbol-width", 20),
                    };
                case "circle":
                    return new SingleStyle
                    {
                        Flagstyle = SingleStyle.FlagPoi,
                        Color = ParseColor(fill ?? "#000000"),
                        Color2 = stroke == null ? (int?)null : ParseColor(stroke),
                        Size = 2 * Number(e, "r", 5),
                    };
            }
            return null;
        }

        byte[] LoadSymbol(string src)
        {
            if (string.IsNullOrEmpty(src))
                return null;
            string name = src.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? src.Substring(5) : src;
            if (_symbols.TryGetValue(name, out byte[] bytes))
                return bytes;
            bytes = _getSymbol?.Invoke(name);
            if (bytes != null)
                _symbols[name] = bytes;
            return bytes;
        }

        /// <summary>
        /// The symbol of the name as base64; the name itself when the theme has no such symbol.
        /// </summary>
        public string MapsforgeLoadImageBase64(string symbol)
        {
            var bytes = LoadSymbol(symbol);
            return bytes == null ? symbol : Convert.ToBase64String(bytes);
        }

        static Dictionary<string, string> ParseTags(string tags)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in (tags ?? "").Split(new[] { ',', ';', '|', '&', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                if (i > 0)
                    result[pair.Substring(0, i).Trim()] = pair.Substring(i + 1).Trim();
            }
            return result;
        }

        Style Match(string tags, bool? isWay)
        {
            var parsed = ParseTags(tags);
            var style = new Style();
            foreach (var t in parsed)
                style.Tags[t.Key] = t.Value;
            void Walk(IEnumerable<Rule> rules)
            {
                foreach (var r in rules)
                {
                    if (!r.Matches(parsed, isWay))
                        continue;
                    style.Styles.AddRange(r.Instructions);
                    Walk(r.Children);
                }
            }
            Walk(_rules);
            style.Unknown = style.Styles.Count == 0;
            return style;
        }

        /// <summary>
        /// The style of points or lines with the tags ("k=v" pairs); cached by the tags.
        /// </summary>
        public Style MapsforgeGetStyle(string tags, string cacheKey)
        {
            return _cache.GetOrAdd(cacheKey + "\n" + tags, _ => Match(tags, null));
        }

        Style StyleOf(int styleId, bool isWay)
        {
            if (!_styleTags.TryGetValue(styleId, out StyleTags st))
                return new Style { Unknown = true };
            return _cache.GetOrAdd((isWay ? "way:" : "node:") + styleId, _ => Match(st.Tags, isWay));
        }

        public Style GetStyleRender(Poi poi)
        {
            return StyleOf(poi.StyleId, false);
        }

        public Style GetStyleRender(Line line)
        {
            return StyleOf(line.StyleId, true);
        }

        public Style GetStyleRender(Tile tile)
        {
            return StyleOf(tile.StyleId, true);
        }
    }
}

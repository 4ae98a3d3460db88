using System.Globalization;
using System.Linq;

namespace LanraVia.Qmv
{
    /// <summary>
    /// One drawing instruction of a render theme: what it draws (Flagstyle: line, filled or
    /// outlined area, label, point symbol, text along a line), colours, sizes, dashes, the
    /// symbol image and the zoom range.
    /// </summary>
    public class SingleStyle
    {
        public const int FlagLine = 0;
        public const int FlagFilledArea = 1;
        public const int FlagLabel = 2;
        public const int FlagPoi = 3;
        public const int FlagPolylineText = 4;
        public const int FlagText = 5;
        public const int FlagOutlinedArea = 6;
        public const int FlagTile = 7;

        public int Flagstyle { get; set; }

        /// <summary>
        /// ARGB colour of lines, areas and text.
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// Second colour: area outline or text halo.
        /// </summary>
        public int? Color2 { get; set; }

        /// <summary>
        /// Line width, text size or symbol size.
        /// </summary>
        public float Size { get; set; }

        /// <summary>
        /// Outline width or halo size.
        /// </summary>
        public float Size2 { get; set; }

        public int Draworder { get; set; }

        public int[] Dashes { get; set; }

        /// <summary>
        /// Stroke cap of lines (the values of SKStrokeCap).
        /// </summary>
        public int Linecap { get; set; }

        public bool Bold { get; set; }

        public TextAlign TextAlign { get; set; } = TextAlign.Center;

        public float Dx { get; set; }

        public float Dy { get; set; }

        public float MinZoom { get; set; }

        public float MaxZoom { get; set; }

        /// <summary>
        /// The tag key whose value is the text of labels.
        /// </summary>
        public string K { get; set; }

        /// <summary>
        /// Name or path of the symbol image.
        /// </summary>
        public string ImageSrc { get; set; }

        /// <summary>
        /// The encoded symbol image.
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// The decoded symbol image, kept by the renderer.
        /// </summary>
        public object ImageData { get; set; }

        public bool IsLine => Flagstyle == FlagLine;

        public bool IsFilledArea => Flagstyle == FlagFilledArea;

        public bool IsOutlinedArea => Flagstyle == FlagOutlinedArea;

        public bool IsArea => IsFilledArea || IsOutlinedArea;

        public bool IsLabel => Flagstyle == FlagLabel || Flagstyle == FlagText;

        public bool IsPoi => Flagstyle == FlagPoi;

        public bool IsPolylineText => Flagstyle == FlagPolylineText;

        /// <summary>
        /// Draws the map's raster tiles.
        /// </summary>
        public bool IsTile => Flagstyle == FlagTile;

        /// <summary>
        /// The category of the theme rule the style comes from.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// True for styles of the surface category, drawn only while surfaces are shown.
        /// </summary>
        public bool IsSurface => string.Equals(Category, PoiGroup.Surface.ToString(), System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A point symbol that has an image.
        /// </summary>
        public bool IsPoiOk => IsPoi && (Image != null || ImageData != null || !string.IsNullOrEmpty(ImageSrc));

        /// <summary>
        /// A label style that draws nothing: the text stays as information only.
        /// </summary>
        public static SingleStyle LabelDontRender { get; } = new SingleStyle { Flagstyle = FlagLabel, Size = 0 };

        /// <summary>
        /// The dashes scaled by the factor.
        /// </summary>
        public float[] DashesFloat(float factor)
        {
            return Dashes?.Select(d => d * factor).ToArray();
        }

        /// <summary>
        /// A key of the look, for caches of paints and images.
        /// </summary>
        public string Key => string.Join("|", Flagstyle, Color, Color2?.ToString(CultureInfo.InvariantCulture) ?? "", Size.ToString(CultureInfo.InvariantCulture),
            Size2.ToString(CultureInfo.InvariantCulture), Dashes == null ? "" : string.Join(",", Dashes), Linecap, Bold, TextAlign, ImageSrc ?? "");
    }
}

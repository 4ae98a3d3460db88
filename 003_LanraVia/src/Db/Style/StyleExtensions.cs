using System;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Db.Style
{
    /// <summary>
    /// Sizes and colours of mark styles. Sizes are percent: a symbol of size 100 is SYMBOL100
    /// pixels, a line of size 10 one pixel wide. A colour of 0 is not drawn.
    /// </summary>
    public static partial class StyleExtensions
    {
        /// <summary>
        /// The pixel size of a symbol of size 100.
        /// </summary>
        public const float SYMBOL100 = 32f;

        public static float StyleSizeToLinePixel(this int a_size)
        {
            return a_size / 10f;
        }

        public static int LinePixelToStyleSize(float a_pixel)
        {
            return (int)Math.Round(a_pixel * 10);
        }

        public static float StyleSizeToSymbolPixel(this int a_size)
        {
            return SYMBOL100 * a_size / 100f;
        }

        /// <summary>
        /// The line is drawn with its colour (not with the colours of its segments).
        /// </summary>
        public static bool RenderInnerColor(IMarkStyle a_style)
        {
            return a_style != null && a_style.Color1 != 0 && !UseSegmentColor(a_style);
        }

        public static bool RenderInnerColor(this IMark a_mark)
        {
            return RenderInnerColor(a_mark as IMarkStyle);
        }

        /// <summary>
        /// The line has an outline (colour 2).
        /// </summary>
        public static bool RenderOuterColor(IMarkStyle a_style)
        {
            return a_style != null && a_style.Color2 != 0;
        }

        public static bool RenderOuterColor(this IMark a_mark)
        {
            return RenderOuterColor(a_mark as IMarkStyle);
        }

        /// <summary>
        /// The segments are drawn in colours taken from their data (altitude, speed...).
        /// </summary>
        public static bool UseSegmentColor(IMarkStyle a_style)
        {
            return a_style != null && (a_style.Flagstyle & (int)eFlagsStyle.UseColorFromSegments) != 0;
        }

        public static bool UseSegmentColor(this IMark a_mark)
        {
            return UseSegmentColor(a_mark as IMarkStyle);
        }

        /// <summary>
        /// Colour 1 or 2 and whether it is drawn.
        /// </summary>
        public static Tuple<bool, int> GetColorAndUse(this IMarkStyle a_style, int a_which)
        {
            int color = a_which == 2 ? a_style.Color2 : a_style.Color1;
            return Tuple.Create(color != 0, color);
        }

        /// <summary>
        /// Sets colour 1 or 2; a colour that is not used is set to 0.
        /// </summary>
        public static void SetColorAndUSe(this IMarkStyle a_style, int a_which, Tuple<bool, int> a_value)
        {
            int color = a_value.Item1 ? a_value.Item2 : 0;
            if (a_which == 2)
                a_style.Color2 = color;
            else
                a_style.Color1 = color;
        }

        /// <summary>
        /// Copies the style (symbol, sizes, colours, flags) to another style.
        /// </summary>
        public static void CopyStyleToStyle(this IMarkStyle a_style, IMarkStyle a_to)
        {
            a_to.Symbol = a_style.Symbol;
            a_to.Size1 = a_style.Size1;
            a_to.Size2 = a_style.Size2;
            a_to.Color1 = a_style.Color1;
            a_to.Color2 = a_style.Color2;
            a_to.Flagstyle = a_style.Flagstyle;
        }

        public static void CopyStyleToMark(this IMarkStyle a_style, Waypoint a_mark)
        {
            a_style.CopyStyleToStyle(a_mark);
        }

        /// <summary>
        /// The style as text: the same for the same look (a key for caches).
        /// </summary>
        public static string GetStyleToString(this IMarkStyle a_style)
        {
            return string.Join("|", a_style.Symbol, a_style.Size1, a_style.Size2, a_style.Color1, a_style.Color2, a_style.Flagstyle);
        }

        /// <summary>
        /// Gives the style the default style of its kind of mark: always with a_overwrite, else
        /// only when it has none (size 0).
        /// </summary>
        public static void SetDefaultStyle(this IMarkStyle a_style, bool a_overwrite)
        {
            if (a_style == null || (!a_overwrite && a_style.Size1 != 0))
                return;
            DefaultStyles.ApplyDefaultStyle(a_style as IMark);
        }
    }
}

using LanraVia.Qmv;

namespace LanraVia.Db.Style
{
    public static partial class StyleExtensions
    {
        /// <summary>
        /// The style of the line of a mark, in its colour 1.
        /// </summary>
        public static SingleStyle ToInnerLineStyle(this IMark a_mark, float a_factor)
        {
            var s = (IMarkStyle)a_mark;
            return new SingleStyle { Color = s.Color1, Size = StyleSizeToLinePixel(s.Size1) * a_factor, Flagstyle = s.Flagstyle };
        }

        /// <summary>
        /// The outline of the line of a mark, in its colour 2, wider than the line by size 2.
        /// </summary>
        public static SingleStyle ToOutlineLineStyle(this IMark a_mark, float a_factor)
        {
            var s = (IMarkStyle)a_mark;
            return new SingleStyle { Color = s.Color2, Size = (StyleSizeToLinePixel(s.Size1) + 2 * StyleSizeToLinePixel(s.Size2)) * a_factor, Flagstyle = s.Flagstyle };
        }

        /// <summary>
        /// The name of a line mark written along the line.
        /// </summary>
        public static SingleStyle ToLineLabelStyle(this IMark a_mark, float a_factor)
        {
            var s = (IMarkStyle)a_mark;
            return new SingleStyle { Color = s.Color1, Size = StyleSizeToSymbolPixel(s.Size2 == 0 ? 100 : s.Size2) / 2 * a_factor, Flagstyle = SingleStyle.FlagPolylineText };
        }

        /// <summary>
        /// The label of a point mark.
        /// </summary>
        public static SingleStyle ToLabelStyle(this IMark a_mark, int a_draworder, float a_factor)
        {
            var s = (IMarkStyle)a_mark;
            return new SingleStyle { Color = s.Color1, Size = StyleSizeToSymbolPixel(s.Size2 == 0 ? 100 : s.Size2) / 2 * a_factor, Draworder = a_draworder, Flagstyle = SingleStyle.FlagLabel };
        }

        /// <summary>
        /// The label of a mark with the extra label style of the mark, if it has one.
        /// </summary>
        public static SingleStyle ToLabelStyleExtra(this IMark a_mark, int a_draworder, float a_factor)
        {
            var s = (IMarkStyle)a_mark;
            var extra = s.MarkStyleEx?.GetExtraStyle(s, MarkStyleEx.WhichExtra.LabelLines) ?? s;
            return new SingleStyle { Color = extra.Color1, Color2 = extra.Color2, Size = StyleSizeToSymbolPixel(extra.Size2 == 0 ? 100 : extra.Size2) / 2 * a_factor, Draworder = a_draworder, Flagstyle = SingleStyle.FlagLabel };
        }

        /// <summary>
        /// The symbol of a point mark as an image.
        /// </summary>
        public static SingleStyle ToIconStyle(this IMark a_mark, int a_draworder, Wj.ABj a_bitmap, float a_factor)
        {
            var s = (IMarkStyle)a_mark;
            return new SingleStyle { ImageData = a_bitmap, Size = StyleSizeToSymbolPixel(s.Size1) * a_factor, Draworder = a_draworder };
        }
    }
}

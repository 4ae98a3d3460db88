// Replacement for GlyphMetrics of SharpFont: the metrics of a loaded glyph in 26.6 pixels.
namespace SharpFont
{
    public class GlyphMetrics
    {
        internal GlyphMetrics(FT.FT_Glyph_Metrics metrics)
        {
            HorizontalBearingY = Fixed26Dot6.FromRawValue(metrics.horiBearingY);
        }

        public Fixed26Dot6 HorizontalBearingY { get; }
    }
}

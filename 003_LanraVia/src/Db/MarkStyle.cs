namespace LanraVia.Db
{
    /// <summary>
    /// A style on its own, not stored with a mark: for symbols, extra styles and renderers.
    /// </summary>
    public class MarkStyle : IMarkStyle
    {
        /// <summary>
        /// Style flags besides EnumsConsts.eFlagsStyle.
        /// </summary>
        public static class FlagStyle
        {
            /// <summary>The style draws no label.</summary>
            public const int Hidden = 1 << 13;
        }

        public MarkStyle()
        {
        }

        public MarkStyle(string a_symbol)
        {
            Symbol = a_symbol;
        }

        public MarkStyle(IMarkStyle a_style)
        {
            if (a_style == null)
                return;
            Symbol = a_style.Symbol;
            Size1 = a_style.Size1;
            Size2 = a_style.Size2;
            Color1 = a_style.Color1;
            Color2 = a_style.Color2;
            Flagstyle = a_style.Flagstyle;
            MarkStyleEx = a_style.MarkStyleEx;
        }

        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }
        public MarkStyleEx MarkStyleEx { get; set; }
    }
}

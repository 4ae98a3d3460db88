namespace LanraVia.Db
{
    /// <summary>
    /// The style columns of a mark: symbol, two sizes, two colours and the style flags
    /// (EnumsConsts.eFlagsStyle).
    /// </summary>
    public interface IMarkStyle
    {
        string Symbol { get; set; }
        int Size1 { get; set; }
        int Size2 { get; set; }
        int Color1 { get; set; }
        int Color2 { get; set; }
        int Flagstyle { get; set; }
        MarkStyleEx MarkStyleEx { get; set; }
    }
}

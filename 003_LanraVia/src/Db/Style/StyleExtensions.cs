namespace LanraVia.Db.Style
{
    public static class StyleExtensions
    {
    }
}

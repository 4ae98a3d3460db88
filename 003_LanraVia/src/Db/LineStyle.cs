namespace LanraVia.Db
{
    public class LineStyle
    {
    }
}

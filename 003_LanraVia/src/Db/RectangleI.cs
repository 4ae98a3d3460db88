namespace LanraVia.Db
{
    public class RectangleI
    {
    }
}

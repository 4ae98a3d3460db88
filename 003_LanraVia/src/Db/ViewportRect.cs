namespace LanraVia.Db
{
    public class ViewportRect
    {
    }
}

namespace LanraVia.Db
{
    public class Viewport
    {
    }
}

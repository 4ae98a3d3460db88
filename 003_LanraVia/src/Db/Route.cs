namespace LanraVia.Db
{
    public class Route
    {
    }
}

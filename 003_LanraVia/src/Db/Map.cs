namespace LanraVia.Db
{
    public class Map
    {
    }
}

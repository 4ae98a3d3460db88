namespace LanraVia.Db
{
    public class MapItem
    {
    }
}

namespace LanraVia.Db
{
    public class MapBoxTileManager
    {
    }
}

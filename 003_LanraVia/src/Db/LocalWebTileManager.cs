namespace LanraVia.Db
{
    public class LocalWebTileManager
    {
    }
}

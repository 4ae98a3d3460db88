namespace LanraVia.Db
{
    public class WebTileManager
    {
    }
}

namespace LanraVia.Db
{
    public class TileImage
    {
    }
}

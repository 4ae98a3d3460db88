namespace LanraVia.Db
{
    public class MBTiles
    {
    }
}

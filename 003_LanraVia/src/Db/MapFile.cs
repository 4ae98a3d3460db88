namespace LanraVia.Db
{
    public class MapFile
    {
    }
}

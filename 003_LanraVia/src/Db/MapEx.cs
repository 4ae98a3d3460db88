namespace LanraVia.Db
{
    public class MapEx
    {
    }
}

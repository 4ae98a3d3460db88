namespace LanraVia.Db
{
    public class MapBoxMeta
    {
    }
}

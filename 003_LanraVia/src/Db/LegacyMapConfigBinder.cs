namespace LanraVia.Db
{
    public class LegacyMapConfigBinder
    {
    }
}

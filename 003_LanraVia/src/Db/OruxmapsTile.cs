namespace LanraVia.Db
{
    public class OruxmapsTile
    {
    }
}

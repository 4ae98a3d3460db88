namespace LanraVia.Db
{
    public class Basemap
    {
    }
}

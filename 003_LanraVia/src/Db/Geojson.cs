namespace LanraVia.Db
{
    public static class Geojson
    {
    }
}

namespace LanraVia.Db
{
    public static class GeoLocation
    {
    }
}

namespace LanraVia.Geo
{
    public enum GeoPositionPermission
    {
        Denied,
        Granted
    }
}

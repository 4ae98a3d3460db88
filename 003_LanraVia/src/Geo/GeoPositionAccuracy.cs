namespace LanraVia.Geo
{
    public enum GeoPositionAccuracy
    {
        High
    }
}

namespace LanraVia.Geo
{
    public class GeoPositionStatusChangedEventArgs
    {
    }
}

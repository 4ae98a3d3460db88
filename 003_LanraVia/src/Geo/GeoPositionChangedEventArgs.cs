namespace LanraVia.Geo
{
    public class GeoPositionChangedEventArgs<T>
    {
    }
}

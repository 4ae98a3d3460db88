namespace LanraVia.Geo
{
    public class LocationArea
    {
    }
}

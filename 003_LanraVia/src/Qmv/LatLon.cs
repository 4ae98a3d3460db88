namespace LanraVia.Qmv
{
    public class LatLon
    {
    }
}

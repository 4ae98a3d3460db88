namespace LanraVia.Qmv
{
    public class ListLatLon
    {
    }
}

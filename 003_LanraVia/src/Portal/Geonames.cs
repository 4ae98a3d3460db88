namespace LanraVia.Portal
{
    public class Geonames
    {
    }
}

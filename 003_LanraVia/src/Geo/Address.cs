namespace LanraVia.Geo
{
    public class Address
    {
    }
}

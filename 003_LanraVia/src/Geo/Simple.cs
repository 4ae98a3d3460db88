namespace LanraVia.Geo
{
    public class Simple
    {
    }
}

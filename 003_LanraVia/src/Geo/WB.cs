namespace LanraVia.Geo
{
    public class WB
    {
    }
}

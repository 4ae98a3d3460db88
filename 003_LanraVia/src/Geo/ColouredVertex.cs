namespace LanraVia.Geo
{
    public class ColouredVertex
    {
    }
}

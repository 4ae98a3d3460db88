namespace LanraVia.Geo
{
    public class Segments
    {
    }
}

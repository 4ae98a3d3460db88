namespace LanraVia.Geo
{
    public class Segment
    {
    }
}

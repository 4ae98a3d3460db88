namespace LanraVia.Geo
{
    public class Coordinate
    {
    }
}

namespace LanraVia.Maps.Projection
{
    public class Proj4
    {
    }
}

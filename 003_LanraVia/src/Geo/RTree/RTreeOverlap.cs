namespace LanraVia.Geo.RTree
{
    public class RTreeOverlap
    {
    }
}

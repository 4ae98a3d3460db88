namespace Wj
{
    public enum xF0
    {
        Cdd,
        NearestNeighbor,
        aQk
    }
}

namespace LanraVia.Geo
{
    public struct ColouredVertex
    {
    }
}

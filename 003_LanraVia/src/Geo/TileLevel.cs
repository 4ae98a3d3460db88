namespace LanraVia.Geo
{
    public static class TileLevel
    {
    }
}

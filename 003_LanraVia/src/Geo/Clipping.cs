namespace LanraVia.Geo
{
    public static class Clipping
    {
    }
}

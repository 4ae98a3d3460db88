namespace LanraVia.Geo
{
    public static class Coordinatesystems
    {
    }
}

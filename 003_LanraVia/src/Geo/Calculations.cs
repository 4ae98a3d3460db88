namespace LanraVia.Geo
{
    public static class Calculations
    {
    }
}

namespace LanraVia.Db
{
    public static class ManeuverSymbols
    {
    }
}

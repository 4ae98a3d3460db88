namespace LanraVia.Gps.Fix
{
    public enum GpsOkFix
    {
    }
}

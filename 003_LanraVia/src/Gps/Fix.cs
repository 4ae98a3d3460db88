namespace LanraVia.Gps
{
    /// <summary>
    /// Quality of a GPS position, from none to the best; from GpsOkFix on the position is good.
    /// </summary>
    public enum Fix
    {
        None,
        Unknown,
        FixNotAvailable,
        FixInvalid,
        Fix2D,
        FixGps2d,
        FixDifferential2d,
        GpsOkFix,
        FixGps3d,
        FixDifferential3d,
        GPS,
        Precise
    }
}

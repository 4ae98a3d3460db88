namespace LanraVia.Gps
{
    public static class NMEA
    {
    }
}

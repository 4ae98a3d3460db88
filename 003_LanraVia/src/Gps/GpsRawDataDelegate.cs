namespace LanraVia.Gps
{
    public delegate void GpsRawDataDelegate();
}

namespace LanraVia.Gps
{
    public delegate void GpsRawDataDelegate(string data);
}

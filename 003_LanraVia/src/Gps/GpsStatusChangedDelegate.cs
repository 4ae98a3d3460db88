namespace LanraVia.Gps
{
    public delegate void GpsStatusChangedDelegate(string a_0);
}

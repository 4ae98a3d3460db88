namespace LanraVia.Gps
{
    public delegate void GpsLocationChangedDelegate(LanraVia.Geo.Coordinate a_0);
}

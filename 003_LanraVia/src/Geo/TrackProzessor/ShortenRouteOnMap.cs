namespace LanraVia.Geo.TrackProzessor
{
    public class ShortenRouteOnMap
    {
    }
}
